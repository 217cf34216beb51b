/*
 * Adds Increment extensions that add an amount to a dictionary value, inserting the key with that
 * amount when it is absent.
 */
using System.Collections.Generic;

namespace Collapsing
{
	public static class DictionaryEx
	{
		/// <summary>
		/// The amount defaults to 1; on an empty map Increment(k) stores 1 and a second call makes
		/// it 2.
		/// </summary>
		public static void Increment<TKey>(this IDictionary<TKey, int> dictionary, TKey key, int amount = 1)
		{
			if (!dictionary.ContainsKey(key))
			{
				dictionary.Add(key, amount);
			}
			else
			{
				dictionary[key] += amount;
			}
		}

		/// <summary>
		/// The double overload has no default amount.
		/// </summary>
		public static void Increment<TKey>(this IDictionary<TKey, double> dictionary, TKey key, double amount)
		{
			if (!dictionary.ContainsKey(key))
			{
				dictionary.Add(key, amount);
			}
			else
			{
				dictionary[key] += amount;
			}
		}
	}
}
