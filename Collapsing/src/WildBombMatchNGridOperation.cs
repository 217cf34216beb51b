/*
 * Creates a match whose start cell becomes a bomb, then chains further bombs into cells the blast
 * pattern reaches. TryApplyToGrid checks the budget and finds a group of Length cells through the
 * base search. It gathers empty cells in the bomb pattern around the start, then for CascadeLength
 * rounds turns a random gathered cell into another bomb and adds that bomb's pattern. A second,
 * wider budget check then counts the blast. Only after that check passes are bombs placed, fuse
 * cells filled and blasted cells marked. GetMatches returns an empty list, so existing matches are
 * never reported.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    public class WildBombMatchNGridOperation : MatchNGridOperation
    {
        /// <summary>
        /// This config is placed at the start and at every chained bomb. Its pattern drives both
        /// the blast and SymbolsAffectedCount.
        /// </summary>
        protected WeightedSymbolConfig BombSymbolConfig;

        //-----------------------------------------------------------------------------------------

        internal WildBombMatchNGridOperation(GridOperationConfig config, WeightedSymbolConfig bombSymbol) : base(config)
        {
            BombSymbolConfig = bombSymbol;
        }

        //-----------------------------------------------------------------------------------------

        public override List<Symbol> GetMatches(Grid grid)
        {
            return new List<Symbol>();
        }

        //-----------------------------------------------------------------------------------------

        public override bool TryApplyToGrid(
            double remainingPayout,
            double maxNegative,
            IPayoutScalar scalar,
            Grid grid, out GridOperationResult result)
        {
            result = null;
            if (DoesEstimatedPayoutExceedLimits(
                remainingPayout, 
                maxNegative, 
                scalar))
            {
                return false;
            }

            var selectedSymbolConfig
                = this.SelectSymbolConfigForMatchOperation();

            List<Symbol> selectedSymbols;
            Symbol startingSymbol;
            if (!TryGetMatchingSymbols(
                grid, 
                selectedSymbolConfig, 
                out startingSymbol, 
                out selectedSymbols))
            {
                return false;
            }

            // Fuse cells are the group minus the start, which becomes the bomb.
            List<Symbol> possibleFuseSymbols
                = selectedSymbols
                .ToList();
            possibleFuseSymbols.Remove(startingSymbol);

            // Group cells are excluded, so the blast never overlaps the match.
            List<Symbol> BombablePoints
                = GatherBombPattern(
                grid,
                startingSymbol,
                selectedSymbols,
                this.BombSymbolConfig.GetPattern());

            List<Symbol> BombPoints = new List<Symbol>() { startingSymbol };

            List<Symbol> CascadingBombs = new List<Symbol>();

            // With CascadeLength 0 the loop is skipped and only the start is a bomb. Example with
            // 1: a random gathered cell becomes a bomb, its pattern is added, and it leaves the
            // blast list.
            for (int i = 0; i < Config.CascadeLength; ++i)
            {
                if(BombablePoints.Count == 0)
                {
                    // Running out of cells to chain fails the whole operation before any symbol is
                    // placed.
                    return false;
                }

                var currentBombPoint = BombablePoints[Rand.NextInt() % BombablePoints.Count];
                var newlyBombedPoints
                    = GatherBombPattern(
                    grid,
                    currentBombPoint,
                    selectedSymbols,
                    this.BombSymbolConfig.GetPattern());

                BombablePoints.Remove(currentBombPoint);
                BombablePoints.AddRange(newlyBombedPoints);
                CascadingBombs.Add(currentBombPoint);
                BombPoints.Add(currentBombPoint);
                // Neighbouring patterns overlap, so duplicates are removed. Any bomb cell is then
                // dropped from the blast list, including one a pattern returns as its own centre.
                BombablePoints
                    = BombablePoints
                    .Distinct()
                    .ToList();

                BombablePoints
                    = BombablePoints
                    .Where(s => !BombPoints.Contains(s))
                    .ToList();
            }

            

            // Second budget check, using Length plus the chained bombs and the blasted count. It
            // uses <=, so unlike the first check a result exactly at maxNegative is rejected.
            if (DoesEstimatedPayoutFromBombExceedLimits(
                remainingPayout, 
                maxNegative, 
                scalar, 
                selectedSymbols,
                BombablePoints))
            {
                return false;
            }

            // Each bomb is placed before the fuse cells are filled.
            foreach (Symbol symbol in BombPoints)
            {
                PopulateBombSymbol(
                    grid, 
                    symbol, 
                    BombSymbolConfig,
                    selectedSymbolConfig);
            }

            PopulateMatchingSymbols(grid,
                possibleFuseSymbols,
                selectedSymbolConfig);

            MarkBlastedSymbols(
                grid,
                BombablePoints);

            // The payout counts the fuse cells, every bomb including chained ones, and the blasted
            // cells.
            var totalAffectedSymbols = possibleFuseSymbols
                .ToList();

            totalAffectedSymbols
                .AddRange(BombPoints);

            totalAffectedSymbols
                .AddRange(BombablePoints);

            var payoutResult = new GridOperationResult();
            PopulatePayoutResult(
                payoutResult, 
                scalar, 
                grid, 
                totalAffectedSymbols);

            // Chained bombs are added to the blast list only after the payout is computed. The
            // result therefore reports them as blasted points, while the start alone is the
            // BombPoint.
            BombablePoints.AddRange(CascadingBombs);

            // Each reported point carries the payout scaled for that single cell.
            result = new BombGridOperationResult()
            {
                GridPoints = payoutResult.GridPoints,
                Payout = payoutResult.Payout,
                ResourceGrants = payoutResult.ResourceGrants,
                BombPoint = new GridPointResult(
                    startingSymbol.X,
                    startingSymbol.Y,
                    scalar.GetScaledPayout(grid, new List<Symbol>() { startingSymbol }, this)),
                FusePoints = possibleFuseSymbols
                    .Select(
                      c => new GridPointResult(
                        c.X,
                        c.Y,
                        scalar.GetScaledPayout(grid, new List<Symbol>() { c }, this)
                      ))
                      .ToList(),
                BlastedPoints = BombablePoints
                      .Select(
                        c => new GridPointResult(
                          c.X,
                          c.Y,
                          scalar.GetScaledPayout(grid, new List<Symbol>() { c }, this)
                        ))
                        .ToList()
            };

            return true;
        }

        //-----------------------------------------------------------------------------------------

        protected void MarkBlastedSymbols(
            Grid grid,
            List<Symbol> BlastedPoints)
        {
            foreach (Symbol symbol in BlastedPoints)
            {
                // Only cells that are still empty are marked.
                if (symbol.isEmpty())
                {
                    symbol.MarkForJunk();
                }
            }
        }

        //-----------------------------------------------------------------------------------------

        protected void PopulateBombSymbol(Grid grid, Symbol startingSymbol, WeightedSymbolConfig BombSymbolConfig, SymbolConfig selectedSymbolConfig)
        {
            grid.PlaceSymbol(startingSymbol, BombSymbolConfig, true);

            // Neighbours are dirtied with the matched kind, not with the bomb config.
            grid.DirtyNeighbors(new Point(startingSymbol.X, startingSymbol.Y), selectedSymbolConfig);
        }

        //-----------------------------------------------------------------------------------------

        protected bool DoesEstimatedPayoutFromBombExceedLimits(
            double remainingPayout, 
            double maxNegative, 
            IPayoutScalar scalar, 
            List<Symbol> selectedSymbols,
            List<Symbol> BlastedPoints)
        {
            // Example: Length 3, CascadeLength 2 and 7 blasted cells give an estimate for 12
            // symbols.
            int effectCount = this.Config.Length + this.Config.CascadeLength;
            effectCount += BlastedPoints.Count;
            double estimatedPayout = scalar.GetEstimatedPayout(effectCount, this);

            return remainingPayout - estimatedPayout <= maxNegative;
        }

        //-----------------------------------------------------------------------------------------

        public override int SymbolsAffectedCount()
        {
            // This counts pattern offsets, not the cells a blast actually reaches near an edge.
            return BombSymbolConfig.GetPattern().Positions.Count;
        }
        //-----------------------------------------------------------------------------------------

        protected List<Symbol> GatherBombPattern(
            Grid grid,
            Symbol center,
            List<Symbol> fuseSymbols,
            GridPattern pattern)
        {
            var bombPoints = new List<Symbol>();

            foreach (var point in pattern.Positions)
            {
                // Offsets are relative to the centre, so (-1, 0) from (2, 2) reaches (1, 2).
                // Positions off the grid are skipped.
                if (!grid.IsInGrid(new Point(center.X + point.X, center.Y + point.Y)))
                {
                    continue;
                }

                var allowed = grid
                    .GetSymbolAt(
                    center.X + point.X,
                    center.Y + point.Y);

                // Match cells and filled cells are skipped. The list is not deduplicated here, so
                // callers combining patterns must do that themselves.
                if (fuseSymbols.Contains(allowed))
                {
                    continue;
                }

                if (!allowed.isEmpty())
                {
                    continue;
                }

                bombPoints.Add(allowed);
            }

            return bombPoints;

        }
    }
}
