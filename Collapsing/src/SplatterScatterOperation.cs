using System;
using System.Collections.Generic;
using System.Linq;
using Engine;

namespace Collapsing
{
	/// <summary>
	/// Places one scatter symbol and then Count symbols of one randomly chosen regular config,
	/// favouring cells with higher Y.
	/// </summary>
	class SplatterScatterOperation : AbstractGridOperation, IGridOperation
	{
		public WeightedSymbolConfig ScatterSymbol;

		public int Count { get; set; }

		public int MinSymbols { get; set; }
		public int MaxSymbols { get; set; }

		public SplatterScatterOperation(GridOperationConfig config, WeightedSymbolConfig scatterSymbol) : base(config)
		{
			ScatterSymbol = scatterSymbol;
			MinSymbols = config.MinSymbols;
			MaxSymbols = config.MaxSymbols;
		}

		public List<Symbol> GetMatches(Grid grid)
		{
			return new List<Symbol>();
		}

		public bool TryApplyToGrid(double remainingPayout, double maxNegative, IPayoutScalar payoutScalar, Grid grid, out GridOperationResult operationResult)
		{
			operationResult = new GridOperationResult();

			// Make sure we can fit the number of symbols in the grid.
			Count = Rand.NextInt() % (this.MaxSymbols - this.MinSymbols + 1) + this.MinSymbols;

			// Count + 1 covers the scatter symbol placed along with the spawned symbols.
			double payout = payoutScalar.GetEstimatedPayout(Count + 1, this);
			// If adding this payout were to exceed the maximum, fail.
			if (remainingPayout - payout <= maxNegative)
			{
				return false;
			}


			// Get a list of valid symbols to work with.
			WeightedTable<WeightedSymbolConfig> configTable = new WeightedTable<WeightedSymbolConfig>(
				(weightConfig) => weightConfig.Weight,
				this.WeightedSymbols.Where((weightedConfig) => !weightedConfig.Wild && !weightedConfig.IsSpecial));

			WeightedSymbolConfig selectedConfig = configTable.Select(Rand.NextInt() % configTable.Sum);

			List<Symbol>  availableStartCells = grid.GetAvailableStartingSymbolsForOperation(selectedConfig);
			if (availableStartCells.Count == 0)
			{
				return false;
			}

			// Place the scatter symbol at the start. Bottom weighted.
			WeightedTable<Symbol> lookupTable = new WeightedTable<Symbol>(
				(cell) => cell.Y + 1, 
				availableStartCells);
			Symbol selectedCell = lookupTable.Select(Rand.NextInt() % lookupTable.Sum);

			// Get the cells in the grid that can take the spawn, minus the one we selected for the scatter.
			List<Symbol> available = grid.GetAvailableSymbols(selectedConfig).Where(s => s != selectedCell).ToList();
			if (available.Count < this.Count)
			{
				return false;
			}

			// Lay down the symbols.
			List<Symbol> foundSymbols = new List<Symbol>();
			grid.PlaceSymbol(selectedCell, ScatterSymbol, true);
			foundSymbols.Add(selectedCell);

			lookupTable = new WeightedTable<Symbol>(
				(cell) => cell.Y + 1,
				available);

			for (int i = 0; i < Count; i++)
			{
				Symbol spawnCell = lookupTable.Select(Rand.NextInt() % lookupTable.Sum);
				// Each selected cell is removed from the table, so spawned cells never repeat.
				lookupTable.Remove(spawnCell);

				grid.PlaceSymbol(spawnCell, selectedConfig, true);
				foundSymbols.Add(spawnCell);
			}

			// This may uncover some special symbols under existing scatters.
			grid.DirtyEntireBoard(selectedConfig);

			// Payout
			operationResult = GetPayoutList(payoutScalar, grid, foundSymbols);

			return true;
		}

		protected GridOperationResult GetPayoutList(IPayoutScalar scalar, Grid grid, List<Symbol> winningSymbols)
		{
			List<ResourceModifier> resourceGrants = new List<ResourceModifier>();

			// Apply the scale for the resource grant to each of the modifiers and get a total payout value.
			double payout = 0;
			// The bet-resource grant gets the full scaled payout and adds to Payout; any other
			// grant keeps its own amount.
			foreach (var mod in ResourceGrant)
			{
				bool betGrant = mod.Name.ToLower() == BetResource.ToLower();
				ResourceModifier modifier = new ResourceModifier(mod.Name, betGrant ? scalar.GetScaledPayout(grid, winningSymbols, this) : mod.Amount, mod.Source);
				resourceGrants.Add(modifier);

				// Save off the main modifier
				if (betGrant)
				{
					payout += modifier.Amount;
				}
			}

			// Get resource grants from the scalar.
			List<ResourceModifier> modifiers = scalar.GetScaledResourceModifiers(grid, winningSymbols, this);
			resourceGrants.AddRange(modifiers);

			// Select the credits grant.
			ResourceModifier creditsModifier = resourceGrants.First(g => g.Name.ToLower() == "credits");

			List<GridPointResult> resultMap = new List<GridPointResult>();
			for (int i = 0; i < winningSymbols.Count; ++i)
			{
				var symbol = winningSymbols[i];
				// Each grid point pays as if it were the only symbol, so these values need not add
				// up to Payout.
				double payoutForSymbol = scalar.GetScaledPayout(grid, new List<Symbol> { winningSymbols[i] }, this);

				resultMap.Add(new GridPointResult(symbol.X, symbol.Y, payoutForSymbol));
			}

			GridOperationResult operationResult = new GridOperationResult()
			{
				GridPoints = resultMap,
				Payout = payout,
				ResourceGrants = resourceGrants,
			};

			return operationResult;
		}

		/// <summary>
		/// Returns the spawned count only, without the scatter symbol.
		/// </summary>
		public int SymbolsAffectedCount()
        {
            return Count;
        }
	}
}
