using System.Collections.Generic;

namespace Collapsing
{
    /// <summary>
    /// Prices operations and keeps the payout state that the chain of operations and nodes moves.
    /// </summary>
    public interface IPayoutScalar
    {
        double GetScaledPayout(Grid grid, List<Symbol> symbols, IGridOperation operation);

        double GetEstimatedPayout(int symbolCount, IGridOperation operation);

        List<ResourceModifier> GetScaledResourceModifiers(Grid grid, List<Symbol> symbols, IGridOperation operation);

        void NotifyOperationAdded(IGridOperation operation);

        void NotifyOperationRollback(IGridOperation operation);

        void NotifyNodeAdded(GridOperationNode node);

        void NotifyNodeRollback(GridOperationNode node);

        int GetCurrentPayoutState();

        void ResetPayoutState();
    }
}
