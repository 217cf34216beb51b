/*
 * Pays by symbol count times a score for the current match count times the bet-resource grant
 * amount. Node add and rollback notifications move the match count up and down, so symbols paid
 * deeper in a chain use a higher count. Operation notifications change nothing, and no extra
 * resource modifiers are granted.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;

namespace Collapsing
{
	public class PayPerCollapseSymbolPayoutScalar : IPayoutScalar
	{
		private PayPerSymbolConfig config;
		private int matches;

		public PayPerSymbolConfig Config { get { return config; } private set { config = value; } }
		private int Matches { get { return matches; } set { matches = value; } }

		public PayPerCollapseSymbolPayoutScalar(PayPerSymbolConfig config)
		{
			Config = config;
		}

		/// <summary>
		/// The grid and the symbols themselves are ignored; only their count matters.
		/// </summary>
		public double GetScaledPayout(Grid grid, List<Symbol> symbols, IGridOperation operation)
		{
			return GetEstimatedPayout(symbols.Count, operation);
		}

		public double GetEstimatedPayout(int symbolCount, IGridOperation operation)
		{
			double sum = 0;

			// Finds the grant named like the bet resource, ignoring case; with none the payout
			// stays 0.
			var resourceModifier = operation.ResourceGrant.Where(s => s.Name.ToLower() == operation.BetResource.ToLower())
				.FirstOrDefault();

			if (resourceModifier != null)
			{
				// With 4 symbols, a score of 2 for the current Matches and a grant of 0.5, the
				// payout is 4 × 2 × 0.5 = 4.
				sum = symbolCount * Config.GetScoreForMatches(Matches) * resourceModifier.Amount;
			}

			return sum;
		}

		public void NotifyOperationAdded(IGridOperation operation)
		{
		}

		public void NotifyOperationRollback(IGridOperation operation)
		{
		}

		public int GetCurrentPayoutState()
		{
			return Matches;
		}

		public void ResetPayoutState()
		{
			// Reset sets 1, not 0, so the first node added brings Matches to 2.
			Matches = 1;
		}

		public void NotifyNodeAdded(GridOperationNode node)
		{
			Matches += 1;
		}

		public void NotifyNodeRollback(GridOperationNode node)
		{
			Matches -= 1;
		}

		public List<ResourceModifier> GetScaledResourceModifiers(Grid grid, List<Symbol> symbols, IGridOperation operation)
		{
			return new List<ResourceModifier>();
		}
	}
}
