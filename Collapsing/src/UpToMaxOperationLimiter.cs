/*
 * Caps the operations per node at a random limit drawn at each Start, never above a fixed maximum.
 */
using Engine;

namespace Collapsing
{
    public class UpToMaxOperationLimiter : IGridOperationLimiter
    {
        int AbsoluteMax { get; set; }
        int CurrentNodeMax { get; set; }

        public UpToMaxOperationLimiter(int amount)
        {
            AbsoluteMax = amount;
        }

        public void Start(LCG rand)
        {
			// The limit is 1 to AbsoluteMax for non-negative draws, so AbsoluteMax must not be
			// zero.
			CurrentNodeMax = rand.NextInt() % AbsoluteMax + 1;
        }

		/// <summary>
		/// Start must come first; until then CurrentNodeMax is 0 and every node stops at once.
		/// </summary>
		public bool ShouldStop(GridOperationNode node, Grid grid)
        {
			return node.SelectedOperations.Count >= AbsoluteMax || node.SelectedOperations.Count >= CurrentNodeMax;
		}
    }
}
