/*
 * Scores an operation by how many operations are chained so far. Each added operation raises an
 * internal count and each rollback lowers it, and that count picks the score from the
 * PayPerSymbolConfig. Payout is the number of symbols times that score times the amount of the
 * operation's grant for its bet resource; node notifications and resource-modifier scaling do
 * nothing here.
 */
using Collapsing;
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    public class PayPerSymbolPayoutScalar : IPayoutScalar
    {
        PayPerSymbolConfig config;
        public PayPerSymbolConfig Config
        {
            get { return this.config; }
            private set { this.config = value; }
        }

        int currentMatches;
        private int Matches
        {
            get { return this.currentMatches; }
            set { this.currentMatches = value; }
        }

        public PayPerSymbolPayoutScalar(PayPerSymbolConfig config)
        {
            this.Config = config;
        }

        /// <summary>
        /// Only the symbol count is used; the grid and the symbols themselves do not affect the
        /// result.
        /// </summary>
        public double GetScaledPayout(Grid grid, List<Symbol> symbols, IGridOperation operation)
        {
            return this.GetEstimatedPayout(symbols.Count, operation);
        }

        /// <summary>
        /// The grant is found by a case-insensitive name match with BetResource, and with no such
        /// grant the payout is 0. For example, 4 symbols, a score of 2 and a grant amount of 1.5
        /// give 12.
        /// </summary>
        public double GetEstimatedPayout(int symbolCount, IGridOperation operation)
        {
            var total = 0.0;
            var modifier = operation.ResourceGrant.Where(s => s.Name.ToLower() == operation.BetResource.ToLower()).FirstOrDefault();
            if (modifier != null)
            {
                total = symbolCount * this.Config.GetScoreForMatches(this.Matches) * modifier.Amount;
            }
            return total;
        }

        public void NotifyOperationAdded(IGridOperation operation)
        {
            this.Matches += 1;
        }


        public void NotifyOperationRollback(IGridOperation operation)
        {
            this.Matches -= 1;
        }

        public int GetCurrentPayoutState()
        {
            return this.Matches;
        }

        /// <summary>
        /// Resets to 1, not 0, so the first operation added afterwards moves the state to 2.
        /// </summary>
        public void ResetPayoutState()
        {
            this.Matches = 1;
        }

        public void NotifyNodeAdded(GridOperationNode node)
        {

        }

        public void NotifyNodeRollback(GridOperationNode node)
        {

        }

        public List<ResourceModifier> GetScaledResourceModifiers(Grid grid, List<Symbol> symbols, IGridOperation operation)
        {
            return new List<ResourceModifier>();
        }
    }
}
