/*
 * Pairs a symbol with an integer time; both stay settable after construction.
 */
using Engine;

namespace Collapsing
{
	public class NeighborAtTime
    {
        public Symbol Cell { get; set; }
        public int Time { get; set; }

        public NeighborAtTime(Symbol cell, int time)
        {
            Cell = cell;
            Time = time;
        }
    }
}
