using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// Items chosen by weight: a roll from 0 to Sum - 1 lands on the item whose share of the
    /// running total covers it.
    /// </summary>
    public class WeightedTable<T>
    {
        private Func<T, int> weight;
        private List<T> items;

        public int Sum { get; private set; }

        public WeightedTable(Func<T, int> weight, IEnumerable<T> items)
        {
            this.weight = weight;
            this.items = items.ToList();
            Sum = this.items.Sum(weight);
        }

        /// <summary>
        /// With weights 3 and 1, rolls 0 to 2 give the first item and 3 the second.
        /// </summary>
        public T Select(int roll)
        {
            int total = 0;
            foreach (T item in items)
            {
                total += weight(item);
                if (roll < total)
                {
                    return item;
                }
            }
            return default(T);
        }

        public void Remove(T item)
        {
            if (items.Remove(item))
            {
                Sum -= weight(item);
            }
        }
    }
}
