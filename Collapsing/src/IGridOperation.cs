using System.Collections.Generic;

namespace Collapsing
{
    /// <summary>
    /// One kind of move that places winning symbols on a grid within a payout budget.
    /// </summary>
    public interface IGridOperation
    {
        int Weight { get; }
        string Name { get; }
        string BetResource { get; }
        List<ResourceModifier> ResourceGrant { get; }

        List<Symbol> GetMatches(Grid grid);

        bool TryApplyToGrid(double remainingPayout, double maxNegative, IPayoutScalar scalar, Grid grid, out GridOperationResult result);

        int SymbolsAffectedCount();
    }
}
