/*
 * Turns an existing symbol, whose config name equals SymbolToMatch ignoring case, into the centre
 * of a new match. TryApplyToGrid walks a group of Length cells out from the first such cell that
 * allows one. It then draws a variant kind that no group cell is dirty for and fills the other
 * cells with it. When the original symbol has a PatternType, it also blasts empty cells in that
 * pattern around the centre. The result takes its fuse, blast and bomb points from the payout's
 * grid points, and no budget check is run.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    /// <summary>
    /// This class is built with a null bomb symbol, so the inherited members that read
    /// BombSymbolConfig are overridden here.
    /// </summary>
    public class MatchWithTransformGridOperation : WildBombMatchNGridOperation
    {
        MatchWithTransformConfig _transConfig;
        private MatchWithTransformConfig TransformConfig { get => _transConfig; set => _transConfig = value; }

        //-------------------------------------------------------------

        public MatchWithTransformGridOperation(MatchWithTransformConfig config) : base(config, null)
        {
            TransformConfig = config;
            // A missing name fails at construction rather than leaving every later search empty.
            if (string.IsNullOrEmpty(TransformConfig.SymbolToMatch))
            {
                throw new Exception("SymbolToMatch must not be empty");
            }
        }
        //-------------------------------------------------------------

        public override bool TryApplyToGrid(double remainingPayout, double maxNegative, IPayoutScalar scalar, Grid grid, out GridOperationResult result)
        {
            result = null;
            // The search returns null when no cell carries the named symbol.
            var transSymbols = FindTransformedSymbols(grid);

            if (transSymbols == null)
            {
                return false;
            }

            Stack<Symbol> progress = new Stack<Symbol>();

            Symbol selectedStartingSymbol = null;
            while (transSymbols.Count > 0)
            {
                // Candidates are tried in row order from y = 0 rather than at random, and each is
                // tried once.
                selectedStartingSymbol = transSymbols[0];
                transSymbols.RemoveAt(0);

                progress.Push(selectedStartingSymbol);

                List<Symbol> dirty = new List<Symbol>() { selectedStartingSymbol };
                // Neighbours must be safe for the start cell's current config.
                List<Symbol> possible = grid.GetAdjacentEmptySymbolsSafeForSymbol(new Point(
                    selectedStartingSymbol.X,
                    selectedStartingSymbol.Y),
                    selectedStartingSymbol.CurrentSymbolConfig);

                if (Walk(possible, progress, dirty, grid, TransformConfig.Length, new Point(
                        selectedStartingSymbol.X,
                        selectedStartingSymbol.Y),
                    selectedStartingSymbol.CurrentSymbolConfig))
                {
                    break;
                }

                progress.Pop();
            }

            // Config and TransformConfig refer to the same object, both set from the one
            // constructor argument, so this compares against the Length the walk used.
            if (progress.Count != Config.Length)
            {
                return false;
            }

            List<Symbol> winningSymbols = progress.ToList();

            // Only variants of the start's kind that are not special and that no group cell is
            // dirty for can be drawn. If none carries weight, the operation fails before any
            // symbol is placed.
            var transferable = WeightedSymbols
                            .Where(s => s.Matches(selectedStartingSymbol.CurrentSymbolConfig)
                                     && IsConfigAllowedInDirtySymbols(s, winningSymbols)
                                     && !s.IsSpecial);

            WeightedTable<WeightedSymbolConfig> TransfersToSelectFrom = new WeightedTable<WeightedSymbolConfig>(
                    (s) => s.Weight, transferable);

            if (TransfersToSelectFrom.Sum == 0) return false;

            var selectedTransferredSymbol
                = TransfersToSelectFrom.Select(Rand.NextInt() % TransfersToSelectFrom.Sum);

            // The original config is captured before placement, because its pattern type is read
            // later.
            var originalSymbol = selectedStartingSymbol.CurrentSymbolConfig;

            var fuseSymbols = winningSymbols
                .Where(s => s != selectedStartingSymbol)
                .ToList();

            grid.DirtyNeighbors(new Point(
                        selectedStartingSymbol.X,
                        selectedStartingSymbol.Y),
                        selectedTransferredSymbol
                        );

            PopulateMatchingSymbols(
                grid,
                fuseSymbols,
                selectedTransferredSymbol);

            // The start cell keeps its symbol, and only its transform history is cleared.
            selectedStartingSymbol.TransformHistory.Clear();

            var payoutResult
                = new BombGridOperationResult();

            List<Symbol> blastedSymbols = null;
            // An empty fuse list is passed, so the blast drops only cells that are off the grid or
            // not empty.
            if (!string.IsNullOrEmpty(originalSymbol.PatternType))
            {
                var pattern = originalSymbol.GetPattern();
                blastedSymbols = GatherBombPattern(
                    grid,
                    selectedStartingSymbol,
                    new List<Symbol>(),
                    pattern);

                // Blasted cells join the payout list so they are paid together with the group.
                winningSymbols.AddRange(blastedSymbols);

                MarkBlastedSymbols(
                    grid,
                    blastedSymbols);
            }

            PopulatePayoutResult(
                payoutResult,
                scalar,
                grid,
                winningSymbols);

            if (blastedSymbols != null)
            {
                // Blast, fuse and bomb points are taken from the payout's GridPoints by matching X
                // and Y, so each keeps the payout computed for it. BombPoint is null if no grid
                // point sits at the start.
                payoutResult.BlastedPoints = payoutResult.GridPoints.Where((p) =>
                {
                    return blastedSymbols.FirstOrDefault((s) =>
                    {
                        return s.X == p.X && s.Y == p.Y;
                    }) != null;
                }).ToList();
            }

            payoutResult.FusePoints = payoutResult.GridPoints.Where((p) =>
            {
                return fuseSymbols.FirstOrDefault((s) =>
                {
                    return s.X == p.X && s.Y == p.Y;
                }) != null;
            }).ToList();

            payoutResult.BombPoint = payoutResult.GridPoints.FirstOrDefault((p) =>
            {
                return p.X
                    == selectedStartingSymbol.X && p.Y == selectedStartingSymbol.Y;
            });

            result = payoutResult;



            return true;
        }

        //-------------------------------------------------------------

        bool IsConfigAllowedInDirtySymbols(SymbolConfig config, List<Symbol> symbols)
        {
            // Null or empty input rules the config out, and so does any single dirty symbol.
            if (config == null || symbols == null || symbols.Count == 0)
            {
                return false;
            }

            foreach (var symbol in symbols)
            {
                if (symbol.IsDirty(config))
                {
                    return false;
                }
            }

            return true;
        }

        //-------------------------------------------------------------

        List<Symbol> FindTransformedSymbols(Grid grid)
        {
            var compare = TransformConfig.SymbolToMatch.ToLower();
            Symbol cSymbol = null;
            List<Symbol> transformed = new List<Symbol>();

            for (int y = 0; y < grid.Height; ++y)
            {
                for (int x = 0; x < grid.Width; ++x)
                {
                    cSymbol = grid.GetSymbolAt(x, y);
                    if (cSymbol != null && cSymbol.CurrentSymbolConfig != null)
                    {
                        // Both sides are lowercased, so the comparison ignores case.
                        if (cSymbol.CurrentSymbolConfig.Name.ToLower() == compare)
                        {
                            transformed.Add(grid.Cells[x, y].Symbol);
                        }
                    }
                }
            }

            // Null rather than an empty list signals that no candidate was found.
            if (transformed.Count == 0)
            {
                return null;
            }

            return transformed;
        }
        //-------------------------------------------------------------

        public override int SymbolsAffectedCount()
        {
            // This override is needed because the inherited version reads the bomb pattern, and
            // BombSymbolConfig is null for this class.
            return Config.Length;
        }
        //-------------------------------------------------------------
    }

}
