/*
 * Pays per symbol, using a multiplier chosen by the running total of affected symbols and each
 * symbol's config. Operation add and rollback notifications raise and lower that total, node
 * notifications leave it alone, and reset sets it to 0. Extra resource grants come from the
 * config, keyed on the same total and the first symbol's config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;

namespace Collapsing
{
	public class ScalePerSymbolScalar : IPayoutScalar
	{
		/// <summary>
		/// A public field holding the running total that selects multiplier and grant tiers.
		/// </summary>
		public int SymbolsMatched;
		private PayPerSymbolConfig config;

        public PayPerSymbolConfig Config { get { return config; } private set { config = value; } }

        public ScalePerSymbolScalar(PayPerSymbolConfig config)
        {
            Config = config;

			// Rewrites each pay-hierarchy entry's Count from its Multiplier in place. Every holder
			// of the same config object sees the change.
			foreach (var payConfig in Config.PayHierarchy)
			{
				payConfig.Count = Convert.ToInt32(payConfig.Multiplier);
			}
		}

		public double GetScaledPayout(Grid grid, List<Symbol> symbols, IGridOperation operation)
		{
            return GetPayoutWithSymbols(grid, symbols, operation);
		}

        /// <summary>
        /// Always returns 0 whatever the count; a real figure needs the actual symbols.
        /// </summary>
        public double GetEstimatedPayout(int symbolCount, IGridOperation operation)
        {
			return 0;
        }

        public double GetPayoutWithSymbols(Grid grid, List<Symbol> symbols, IGridOperation operation)
        {
            double runningPayout = 0;

            ResourceModifier resourceModifier = operation.ResourceGrant.Where(s => s.Name.ToLower() == operation.BetResource.ToLower())
                .FirstOrDefault();

            if (resourceModifier != null)
            {
                // Each symbol adds its multiplier times the grant amount. With 3 symbols at
                // multiplier 1.5 and a grant of 2, the total is 3 × 1.5 × 2 = 9.
                foreach (Symbol symbol in symbols)
                {
                    runningPayout += Config.GetMultiplierForSymbolsAffected(SymbolsMatched, symbol.Config) * resourceModifier.Amount;
                }
            }

            return runningPayout;
        }

        public void NotifyNodeAdded(GridOperationNode node)
        {
			// no-op.
        }

        public void NotifyNodeRollback(GridOperationNode node)
        {
            // no-op.
        }

        public void NotifyOperationAdded(IGridOperation operation)
        {
            // Adding and rolling back the same operation must report the same
            // SymbolsAffectedCount, or the total drifts.
            SymbolsMatched += operation.SymbolsAffectedCount();
        }

        public void NotifyOperationRollback(IGridOperation operation)
        {
            SymbolsMatched -= operation.SymbolsAffectedCount();
        }

        public void ResetPayoutState()
        {
            SymbolsMatched = 0;
        }

        public int GetCurrentPayoutState()
        {
            return SymbolsMatched;
        }

        public List<ResourceModifier> GetScaledResourceModifiers(Grid grid, List<Symbol> symbols, IGridOperation operation)
        {
            List<ResourceModifier> modifiers = new List<ResourceModifier>();

			// Grants are looked up from the first symbol's config only, and an empty list throws
			// instead of returning nothing.
			Symbol symbol = symbols.FirstOrDefault();
			if (symbol == null)
			{
				throw new Exception("Got an empty list of operation symbols for operation type: " + operation.Name);
			}

			modifiers.AddRange(Config.GetGrantsForSymbolsAffected(SymbolsMatched, symbol.Config));
            return modifiers;
        }
    }
}
