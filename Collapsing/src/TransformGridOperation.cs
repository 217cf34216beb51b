/*
 * A match operation that turns one matched symbol into the configured TransformInto config and
 * pays on the remaining matches. It draws configs by weight, without replacement, from those that
 * are neither wild nor special, until one yields a match or none remain. The result records where
 * the transform happened and what the symbol became.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;

namespace Collapsing
{
	public class TransformGridOperation : MatchNGridOperation
	{
		TransformConfig transformConfig;
		TransformConfig TransformConfig
		{
			get
			{
				return transformConfig;
			}
			set
			{
				transformConfig = value;
			}
		}

		/// <summary>
		/// Throws at construction when TransformInto is null, so TryApplyToGrid can use it without
		/// checking.
		/// </summary>
		public TransformGridOperation(TransformConfig config) : base(config)
		{
			TransformConfig = config;

			if (TransformConfig.TransformInto == null)
			{
				throw new System.Exception("TransformInto not set for MatchWithTransformGridOperation");
			}
		}

		public override bool TryApplyToGrid(double remainingPayout, double maxNegative, IPayoutScalar scalar, Grid grid, out GridOperationResult result)
		{
			result = null;

			List<Symbol> possibleMatches;
			Symbol spawnPosition;
			WeightedSymbolConfig selectedConfig;

			// Pick a random symbol configuration.
			WeightedTable<WeightedSymbolConfig> configTable = new WeightedTable<WeightedSymbolConfig>(
				(weightedConfig) => weightedConfig.Weight,
				this.WeightedSymbols.Where((weightedConfig) => !weightedConfig.Wild && !weightedConfig.IsSpecial));

			// Each pass removes the drawn config, so there is at most one try per eligible config;
			// returning false leaves result null.
			while (configTable.Sum > 0)
			{
				selectedConfig = configTable.Select(Rand.NextInt() % configTable.Sum);
				configTable.Remove(selectedConfig);

				if (TryGetMatchingSymbols(grid, selectedConfig, out spawnPosition, out possibleMatches))
				{
					PopulateMatchingSymbols(grid, possibleMatches, selectedConfig);

					// Take one of the matching symbols and convert it to the one from the config.
					Symbol selectedSymbol = PickSymbolToTransform(possibleMatches);
					grid.TransformSymbol(selectedSymbol, TransformConfig.TransformInto);
					// Removing the transformed symbol keeps it out of the payout, which covers
					// only the symbols still matched.
					possibleMatches.Remove(selectedSymbol);

					// Assemble and calculate the payout.
					TransformOperationResult tmpResult = new TransformOperationResult();
					// The position is recorded before payout because the symbol has just left
					// possibleMatches.
					tmpResult.TransformPosition = new Point(selectedSymbol.X, selectedSymbol.Y);
					tmpResult.SymbolConfig = TransformConfig.TransformInto;
					PopulatePayoutResult(tmpResult, scalar, grid, possibleMatches);
					result = tmpResult;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sorts a copy by Y, then X, and takes the first, leaving the caller's list order alone.
		/// Among (3,1), (0,2) and (1,1) it picks (1,1).
		/// </summary>
		private Symbol PickSymbolToTransform(List<Symbol> possible)
		{
			List<Symbol> symbols = new List<Symbol>(possible);
			symbols.Sort((a, b) =>
			{
				int cmp = a.Y.CompareTo(b.Y);
				if (cmp == 0)
				{
					return a.X.CompareTo(b.X);
				}
				return cmp;
			});

			return symbols[0];
		}
	}

}
