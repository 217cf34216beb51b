/*
 * Pairs a grid cell with a credit modifier. The implicit Point conversion and ToPoints both keep
 * only X and Y, so CreditModifier is dropped.
 */
using Engine;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    public class GridPointResult
    {public int X { get; set; }
        public int Y { get; set; }
        public double CreditModifier { get; set; }

        public GridPointResult(int x, int y, double creditModifier)
        {
            this.X = x;
            this.Y = y;
            this.CreditModifier = creditModifier;
        }

        public static implicit operator Point(GridPointResult gridPointResult)
        {
            return new Point(gridPointResult.X, gridPointResult.Y);
        }
    }

        public static class GridPointResultCollectionEx
        {
            /// <summary>
            /// Returns a new list in the same order as the input, enumerating the source once.
            /// </summary>
            public static List<Point> ToPoints(this IEnumerable<GridPointResult> gridPointResults)
            {
                return gridPointResults.Select(r => new Point(r.X, r.Y)).ToList();
            }

        }
    }
