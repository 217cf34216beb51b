/*
 * A grid position holding a symbol and a flag for whether it may hold symbols; it can be copied
 * and converts implicitly to a Point.
 */
using Engine;

namespace Collapsing
{
    public class GridCell
    {
        public int X { get; set; }
        public int Y { get; set; }

        public Symbol Symbol { get; set; }
        public bool CanHoldSymbols { get; set; }

        public GridCell(int x, int y)
        {
            X = x;
            Y = y;
            CanHoldSymbols = true;

            // Every new cell starts with its own symbol at the same coordinates.
            Symbol = new Symbol(x, y, true);
        }
        
        /// <summary>
        /// The copy keeps the flag and takes Symbol.Clone() in place of the fresh symbol its
        /// constructor made.
        /// </summary>
        public GridCell Clone()
        {
            return new GridCell(X, Y)
            {
                CanHoldSymbols = CanHoldSymbols,
                Symbol = Symbol.Clone()
            };
        }

		public static implicit operator Point(GridCell cell)
		{
			return new Point(cell.X, cell.Y);
		}
	}
}
