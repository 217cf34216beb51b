/*
 * A grid operation that places a configured symbol on a randomly chosen free start cell and
 * applies a buff to the cells of a pattern around it. It pays out for that one symbol. It reports
 * no matches and zero affected symbols.
 */
using Engine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Collapsing
{
    public class CellBuffGridOperation : AbstractGridOperation, IGridOperation
    {
        private CellBuffOperationConfig _config;
        private CellBuffOperationConfig Config { get => _config; set => _config = value; }
        internal CellBuffGridOperation(CellBuffOperationConfig config) : base(config)
        {
            Config = config;
        }
        public List<Symbol> GetMatches(Grid grid)
        {
            return new List<Symbol>();
        }
        /// <summary>
        /// Throws if SymbolName is not found among WeightedSymbols (case-insensitive). Returns
        /// false with a null result, leaving the grid and buffs untouched, when no start cell is
        /// available. remainingPayout and maxNegative are not read.
        /// </summary>
        public virtual bool TryApplyToGrid(double remainingPayout, double maxNegative, IPayoutScalar payoutScalar, Grid grid, out GridOperationResult operationResult)
        {
            operationResult = null;

            WeightedSymbolConfig weightedSymbol = WeightedSymbols.FirstOrDefault(c => c.Name.ToLower() == Config.SymbolName.ToLower());
            if (weightedSymbol == null) { throw new Exception("Couldnt find symbol named: " + Config.SymbolName + " in CellBuffOperationConfig inside the WeightedSymbols list"); }
            List<Symbol> availableStartSymbols = grid.GetAvailableStartingSymbolsForOperation(weightedSymbol);

            if (availableStartSymbols.Count == 0) { return false; }

            // Picks the candidate by remainder: a NextInt of 17 over 5 candidates chooses index 2.
            Symbol epicenter = availableStartSymbols[Rand.NextInt() % availableStartSymbols.Count];

            // The symbol and buffs are applied before PopulatePayoutResult runs, so the scalar
            // sees the grid with both in place.
            grid.PlaceSymbol(epicenter, weightedSymbol, true);

            GridCell source = grid.Cells[epicenter.X, epicenter.Y];

            List<GridCell> cells = grid.GetCellsForPattern(Config.Pattern, new Point(source.X, source.Y));

            BuffAttemptResult buffResult = grid.Buffs.TryApply(Config.BuffToApply, cells.Select(c => new Point(c.X, c.Y)));

            operationResult = new CellBuffGridOperationResult()
            {
                SourceCell = source,
                BuffedCells = buffResult.AddedBuffs,
                RemovedBuffs = buffResult.RemovedBuffs
            };
            // Only the placed symbol counts as winning, so GridPoints holds a single entry.
            PopulatePayoutResult(operationResult, payoutScalar, grid, new List<Symbol> { epicenter });

            return true;
        }

        public int SymbolsAffectedCount()
        {
            return 0;
             
        } }
}
