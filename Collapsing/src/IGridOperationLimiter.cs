using Engine;

namespace Collapsing
{
    /// <summary>
    /// Decides when a node has taken enough operations.
    /// </summary>
    public interface IGridOperationLimiter
    {
        void Start(LCG rand);

        bool ShouldStop(GridOperationNode node, Grid grid);
    }
}
