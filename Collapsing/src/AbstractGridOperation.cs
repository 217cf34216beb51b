/*
 * Holds the settings that grid operations share, copied from a GridOperationConfig, and turns a
 * set of winning symbols into a GridOperationResult. PopulatePayoutResult builds the grant list
 * from the configured grants plus any grants the payout scalar adds. It sums the bet-resource
 * grant into Payout and records a separate payout for each winning cell. The constructor does not
 * set WeightedSymbols or Rand, so they must be assigned before a subclass reads them.
 */
using Engine;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    public class AbstractGridOperation
    {
        private int _weight;
        private string _name;
        private string _betResource;
        public int Weight { get => _weight; set => _weight = value; }
        public string Name { get => _name; set => _name = value; }
        public string BetResource { get => _betResource; set => _betResource = value; }
        public List<ResourceModifier> ResourceGrant { get; set; }
        public List<WeightedSymbolConfig> WeightedSymbols { get; set; }
        public LCG Rand { get; set; }
        public IEnumerable<GridOperationCondition> Conditions { get; set; }

        internal AbstractGridOperation(GridOperationConfig config)
        {
            Name = config.Name;
            Weight = config.Weight;
            BetResource = config.BetResource;
            ResourceGrant = config.ResourceGrant;
            Conditions = config.Conditions;
        }


        /// <summary>
        /// ResourceGrant and BetResource must be non-null, and names are compared
        /// case-insensitively through ToLower. Only bet-resource grants add to Payout: if two
        /// configured grants carry the bet-resource name, each gets the full scaled payout and
        /// Payout becomes twice that amount.
        /// </summary>
        protected void PopulatePayoutResult(GridOperationResult result, IPayoutScalar scalar, Grid grid, List<Symbol> winningSymbols)
        {
            List<ResourceModifier> payouts = new List<ResourceModifier>();

            double winningAmount = 0;
            foreach (ResourceModifier rm in ResourceGrant)
            {
                bool betGrant = rm.Name.ToLower() == BetResource.ToLower();
                // The bet-resource grant gets the scalar's payout for all winning symbols; any other
                // grant keeps its own amount, as the scalar's grants below do.
                ResourceModifier r = new ResourceModifier(rm.Name, betGrant ? scalar.GetScaledPayout(grid, winningSymbols, this as IGridOperation) : rm.Amount, rm.Source);
                payouts.Add(r);
                if (betGrant)
                {
                    winningAmount += r.Amount;
                }
            }

            // "this as IGridOperation" gives null for a subclass that does not implement
            // IGridOperation, and the scalar then receives null.
            List<ResourceModifier> brandNewResourceModifiers = scalar.GetScaledResourceModifiers(grid, winningSymbols, this as IGridOperation);
            payouts.AddRange(brandNewResourceModifiers);

            // First throws if no grant, configured or added by the scalar, is named "credits" in
            // any case, so every operation needs one.
            ResourceModifier creditsResult = payouts.First(g => g.Name.ToLower() == "credits");

            List<GridPointResult> gridResults = new List<GridPointResult>();
            // Each symbol is scored on its own with a one-element list, so the per-point payouts
            // need not add up to Payout.
            for (int i = 0; i < winningSymbols.Count; i++)
            {
                Symbol s = winningSymbols[i];
                double payout = scalar.GetScaledPayout(grid, new List<Symbol> { winningSymbols[i] }, this as IGridOperation);
                gridResults.Add(new GridPointResult(s.X, s.Y, payout));
            }

            result.GridPoints = gridResults;
            result.Payout = winningAmount;
            result.ResourceGrants = payouts;
        }
    }
}
