/*
 * Finds and creates runs of like symbols on a Grid. GetMatches asks SymbolHasMatches about every
 * cell. SymbolHasMatches tests four straight runs of Config.Length cells and then a depth-limited
 * crawl through adjacent cells, clearing visit flags after the crawl. TryApplyToGrid works the
 * other way: after a payout budget check it draws a plain kind, has TryGetMatchingSymbols grow a
 * connected group of Config.Length cells through Walk, fills those cells with variants of that
 * kind and reports the payout. Walk rejects candidates that WillCauseMatchThreeInHistory says
 * would share a group of three or more at any past position step.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    /// <summary>
    /// Subclasses override GetMatches, TryApplyToGrid and SymbolsAffectedCount, and reuse the
    /// protected steps and Walk.
    /// </summary>
    public class MatchNGridOperation : AbstractGridOperation, IGridOperation
    {
        GridOperationConfig _config;
        public GridOperationConfig Config { get => _config; protected set => _config = value; }

        //---------------------------------------------------------------------------------------

        internal MatchNGridOperation(GridOperationConfig config) : base(config)
        {
            // Config is kept here as well as passed to the base, and every run or group length in
            // this class is read from Config.Length.
            Config = config;
        }

        //---------------------------------------------------------------------------------------

        public virtual List<Symbol> GetMatches(Grid grid)
        {
            List<Symbol> symbols = new List<Symbol>();
            // The scan runs column by column, x outer and y inner, so the list comes out in that
            // order. A symbol is listed once however many runs it belongs to.
            for (int x = 0; x < grid.Width; ++x)
            {
                for (int y = 0; y < grid.Height; ++y)
                {
                    Symbol symbol = grid.GetSymbolAt(x, y);
                    if (SymbolHasMatches(grid, symbol, x, y))
                    {
                        symbols.Add(symbol);
                    }
                }
            }
            return symbols;
        }

        //---------------------------------------------------------------------------------------

        public bool SymbolHasMatches(Grid grid, Symbol currentSymbol, int x, int y)
        {
            // Empty or unconfigured cells never match.
            if (currentSymbol == null || currentSymbol.Config == null)
            {
                return false;
            }

            // A left run needs Length-1 cells to the left. With Length 3 it is tried only from x =
            // 2 on, and it covers x-2 to x.
            if (x >= Config.Length - 1)
            {
                //check to the left
                List<Symbol> symbolsToTheLeft = new List<Symbol>();
                symbolsToTheLeft.Add(currentSymbol);
                for (int i = 1; i < Config.Length; ++i)
                {
                    symbolsToTheLeft.Add(grid.GetSymbolAt(x - i, y));
                }
                // All Length entries must be present, configured and match the run's kind. One gap
                // or mismatch leaves the count short of Length.
                int numLeft = symbolsToTheLeft
                    .Where(s => s != null && s.Config != null && s.Matches(RunKind(symbolsToTheLeft)))
                    .Count();
                if (numLeft == Config.Length)
                {
                    return true;
                }
            }

            // The right run is tried only while x + Length stays below the width. With Width 6 and
            // Length 3 that means x from 0 to 2.
            if (x <= grid.Width - 1 - Config.Length)
            {
                //check to the right
                List<Symbol> symbolsToTheRight = new List<Symbol>();
                symbolsToTheRight.Add(currentSymbol);
                for (int i = 1; i < Config.Length; ++i)
                {
                    symbolsToTheRight.Add(grid.GetSymbolAt(x + i, y));
                }

                int numRight = symbolsToTheRight
                    .Where(s => s != null && s.Config != null && s.Matches(RunKind(symbolsToTheRight)))
                    .Count();
                if (numRight == Config.Length)
                {
                    return true;
                }
            }

            // The runs down and up follow the same pattern on y, bounded by Height.
            if (y >= Config.Length - 1)
            {
                //check below
                List<Symbol> symbolsBelow = new List<Symbol>();
                symbolsBelow.Add(currentSymbol);
                for (int i = 1; i < Config.Length; ++i)
                {
                    symbolsBelow.Add(grid.GetSymbolAt(x, y - i));
                }

                int numBelow = symbolsBelow
                    .Where(s => s != null && s.Config != null && s.Matches(RunKind(symbolsBelow)))
                    .Count();
                if (numBelow == Config.Length)
                {
                    return true;
                }
            }

            if (y <= grid.Height - 1 - Config.Length)
            {
                //check above
                List<Symbol> symbolsAbove = new List<Symbol>();
                symbolsAbove.Add(currentSymbol);
                for (int i = 1; i < Config.Length; ++i)
                {
                    symbolsAbove.Add(grid.GetSymbolAt(x, y + i));
                }

                int numUp = symbolsAbove
                    .Where(s => s != null && s.Config != null && s.Matches(RunKind(symbolsAbove)))
                    .Count();
                if (numUp == Config.Length)
                {
                    return true;
                }
            }

            // When no straight run fits, a connected chain that may bend is searched. Depth
            // Length-1 counts the steps taken after the current cell.
            bool adjacentMatch = CrawlGrid(grid, currentSymbol, Config.Length - 1, currentSymbol.Config);
            // CrawlGrid leaves HasBeenVisited set on the cells it touched, and a crawl skips
            // visited cells. The flags must be cleared here before the next cell is tested.
            grid.CleanVisits();
            if (adjacentMatch)
            {
                return true;
            }

            return false;
        }

        //---------------------------------------------------------------------------------------

        /// <summary>
        /// A straight run is compared with its first plain symbol, so a wild at its start does not
        /// join two unlike kinds.
        /// </summary>
        private Symbol RunKind(List<Symbol> run)
        {
            // When the run holds only wilds or gaps, the run falls back to its first entry, which
            // is the current symbol.
            return run.FirstOrDefault(s => s != null && s.Config != null && !s.Config.Wild) ?? run[0];
        }

        //---------------------------------------------------------------------------------------

        /// <summary>
        /// kind is the chain's first plain symbol, or a wild while the chain holds only wilds, so a
        /// wild never joins two unlike kinds.
        /// </summary>
        private bool CrawlGrid(Grid grid, Symbol startingCell, int depth, SymbolConfig kind)
        {
            // The cell is marked before its neighbours are read, so the chain never steps back
            // onto itself.
            startingCell.HasBeenVisited = true;
            List<Symbol> siblings = grid.GetAllAdjacentSymbols(new Point(startingCell.X, startingCell.Y));
            List<Symbol> matchingSymbols = siblings
                .Where(s => s != null && s.Config != null && !s.HasBeenVisited && s.Config.Matches(kind))
                .ToList();
            // Depth is checked after the neighbour filter but before the filter's result is used,
            // so reaching 0 means Length cells are already on the chain. Example: Length 3 starts
            // at depth 2, a neighbour is tried at depth 1, and that neighbour's neighbour returns
            // true at depth 0.
            if (depth == 0)
            {
                return true;
            }

            if (matchingSymbols.Count > 0)
            {
                foreach (Symbol symbol in matchingSymbols)
                {
                    // A neighbour is marked before the recursion and never unmarked. A cell that
                    // fails in one branch is therefore not retried from another branch during the
                    // same crawl.
                    symbol.HasBeenVisited = true;

                    // While kind is still a wild, the first plain neighbour becomes the kind for
                    // the rest of the chain.
                    if (CrawlGrid(grid, symbol, depth - 1, kind.Wild ? symbol.Config : kind))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        //---------------------------------------------------------------------------------------

        public virtual bool TryApplyToGrid(
            double remainingPayout,
            double maxNegative,
            IPayoutScalar scalar,
            Grid grid, 
            out GridOperationResult result)
        {
            // result stays null on every false return.
            result = null;

            if(DoesEstimatedPayoutExceedLimits(remainingPayout, maxNegative, scalar))
            {
                return false;
            }

            WeightedSymbolConfig selectedSymbolConfig
                = SelectSymbolConfigForMatchOperation();

            List<Symbol> selectedSymbols;
            Symbol startingSymbol;
            if (!TryGetMatchingSymbols(grid, 
                selectedSymbolConfig, 
                out startingSymbol, 
                out selectedSymbols))
            {
                return false;
            }

            // The grid receives new symbols only after a full group of Length cells has been
            // found.
            PopulateMatchingSymbols(grid, 
                selectedSymbols, 
                selectedSymbolConfig);

            result = new GridOperationResult();

            // This runs after placement, so it is given the grid already holding the new symbols.
            PopulatePayoutResult(result, scalar, grid, selectedSymbols);

            return true;
        }

        //---------------------------------------------------------------------------------------

        protected WeightedSymbolConfig SelectSymbolConfigForMatchOperation()
        {
            // Only plain kinds, neither wild nor special, can be drawn, weighted by each config's
            // Weight. The draw is reduced modulo the table's total weight before Select maps it to
            // an entry.
            WeightedTable<WeightedSymbolConfig> selectionTable = new WeightedTable<WeightedSymbolConfig>(
                (s) => s.Weight, WeightedSymbols.Where( i => !i.Wild && !i.IsSpecial ));

            return selectionTable.Select(Rand.NextInt() % selectionTable.Sum);
        }

        //---------------------------------------------------------------------------------------

        protected bool TryGetMatchingSymbols(Grid grid, 
            SymbolConfig selectedSymbol, 
            out Symbol startingSymbol, 
            out List<Symbol> selectedSymbols)
        {
            // progress holds the group being built. The start is pushed first, so on success
            // ToList returns the cells newest first with the start last.
            Stack<Symbol> progress = new Stack<Symbol>();
            startingSymbol = null;
            selectedSymbols = null;
            List<Symbol> startingSymbols = grid.GetAvailableStartingSymbolsForOperation(selectedSymbol);
            if (startingSymbols.Count == 0)
            {
                return false;
            }

            while (startingSymbols.Count > 0)
            {
                // Starting cells are weighted by Y + 1, so a cell at y = 4 is five times as likely
                // as one at y = 0. The table is rebuilt on each pass because tried cells are
                // removed from the list.
                WeightedTable<Symbol> startingSymbolTable = new WeightedTable<Symbol>((c) => c.Y + 1, startingSymbols);
                startingSymbol = startingSymbolTable.Select(Rand.NextInt() % startingSymbolTable.Sum);
                startingSymbols.Remove(startingSymbol);

                progress.Push(startingSymbol);

                List<Symbol> dirty = new List<Symbol>() { startingSymbol };
                List<Symbol> possible = grid.GetAdjacentEmptySymbolsSafeForSymbol(new Point(startingSymbol.X, startingSymbol.Y), selectedSymbol);

                // Walk pushes its cells onto the same progress stack, on top of the start.
                if (Walk(possible, progress, dirty, grid, Config.Length, new Point(startingSymbol.X, startingSymbol.Y), selectedSymbol))
                {
                    break;
                }

                // On failure Walk has already popped what it pushed, so only the start remains to
                // remove.
                progress.Pop();
            }

            // This also covers the case where every start failed, in which case startingSymbol
            // holds the last one tried.
            if (progress.Count != Config.Length)
            {
                return false;
            }

            selectedSymbols = progress.ToList();
            return true;
        }

        //---------------------------------------------------------------------------------------

        protected bool DoesEstimatedPayoutExceedLimits(double remainingPayout, double maxNegative, IPayoutScalar scalar)
        {
            double estimatedPayout = scalar.GetEstimatedPayout(Config.Length, this);

            // Example: remaining 10, estimate 15 and maxNegative -5 give -5, which is not below
            // -5, so the operation may go ahead.
            return remainingPayout - estimatedPayout < maxNegative;
        }

        //---------------------------------------------------------------------------------------

        protected void PopulateMatchingSymbols(Grid grid, List<Symbol> selectedSymbols, WeightedSymbolConfig selectedSymbolConfig)
        {
            // The deck holds every non-special config that matches the drawn kind, so one group
            // can mix variants of that kind.
            WeightedTable<WeightedSymbolConfig> SymbolDeck = new WeightedTable<WeightedSymbolConfig>(
                (s) => s.Weight, WeightedSymbols.Where( s => s.Matches(selectedSymbolConfig) && !s.IsSpecial));

            foreach (Symbol symbol in selectedSymbols)
            {
                // Each cell draws separately, and the parameter is reused to hold the draw.
                selectedSymbolConfig = SymbolDeck.Select(Rand.NextInt() % SymbolDeck.Sum);

                grid.PlaceSymbol(symbol, selectedSymbolConfig, true);
            }
        }

        //---------------------------------------------------------------------------------------

        public bool Walk(
            List<Symbol> possible, 
            Stack<Symbol> progress, 
            List<Symbol> dirty, 
            Grid grid, 
            int count, 
            Point startPoint,
            SymbolConfig symbol)
        {

            // Depth-first search with backtracking. Each pass pushes one random candidate, builds
            // fresh candidates from the whole group and recurses. If the deeper call cannot fill
            // progress, the candidate is popped and another is tried. The method returns true once
            // progress holds count cells, including when it is already full on entry.
            while (possible.Count > 0 && progress.Count != count)
            {
                Symbol next = possible[Rand.NextInt() % possible.Count];

                possible.Remove(next);
                progress.Push(next);
                dirty.Add(next);

                List<Symbol> newPossible = new List<Symbol>();
                List<Symbol> searched = new List<Symbol>();

                // Candidates come from the neighbours of every cell in the group, taken from the
                // start outward, so the group can branch instead of forming a single line.
                // searched keeps a neighbour shared by two group cells from being tested twice.
                foreach (Symbol progressSymbol in progress.ToArray().Reverse())
                {
                    List<Symbol> possibleNext = grid.GetAdjacentEmptySymbolsSafeForSymbol(
                        new Point(progressSymbol.X, progressSymbol.Y), symbol);
                    foreach (Symbol currentPossibleNext in possibleNext)
                    {
                        if (searched.Contains(currentPossibleNext))
                        {
                            continue;
                        }

                        searched.Add(currentPossibleNext);

                        // The start cell is left out of this history check, so only cells added by
                        // the walk can rule a candidate out.
                        if (!WillCauseMatchThreeInHistory(
                            new List<Symbol>() { currentPossibleNext },
                            progress.Where(
                                (gc) => gc.X != startPoint.X || gc.Y != startPoint.Y).ToList()))
                        {
                            newPossible.Add(currentPossibleNext);
                        }
                    }

                }

                // dirty drops cells already placed or tried on this path.
                newPossible = newPossible.Where(c => !dirty.Contains(c)).ToList();

                // The deeper call gets a copy of dirty, so cells it marks do not leak back into
                // this level's list.
                if (!Walk(
                    newPossible,
                    progress,
                    new List<Symbol>(dirty),
                    grid,
                    count,
                    startPoint,
                    symbol))
                {
                    // The candidate is undone here so the loop can try another one from possible.
                    progress.Pop();
                    dirty.Remove(next);
                }
            }
            return progress.Count == count;
        }

        //---------------------------------------------------------------------------------------

        private bool WillCauseMatchThreeInHistory(List<Symbol> matched, List<Symbol> others)
        {
            // With no others, maxHistory stays 0 and the loop never runs, so the result is false.
            int maxHistory = 0;
            foreach (Symbol symbol in others)
            {
                if (maxHistory < symbol.PositionHistory.Count)
                {
                    maxHistory = symbol.PositionHistory.Count;
                }
            }

            for (int i = 0; i < maxHistory; ++i)
            {
                // Copies are passed because WillCauseMatchThree moves symbols between its two
                // lists.
                if (WillCauseMatchThree(matched.ToList(), others.ToList(), i))
                {
                    return true;
                }
            }

            return false;
        }

        //---------------------------------------------------------------------------------------

        private bool WillCauseMatchThree(List<Symbol> matched, List<Symbol> others, int historyDepth)
        {
            List<Symbol> newMatches = new List<Symbol>();
            bool recheckneeded = false;

            foreach (Symbol symbol in others)
            {
                foreach (Symbol activeSymbol in matched)
                {
                    // Depth 0 reads the newest PositionHistory entry and depth 1 the entry before
                    // it. A symbol without that many entries is skipped at this depth.
                    if (activeSymbol.PositionHistory.Count < historyDepth + 1
                        || symbol.PositionHistory.Count < historyDepth + 1)
                    {
                        continue;
                    }

                    Point active = activeSymbol.PositionHistory[activeSymbol.PositionHistory.Count - historyDepth - 1];
                    Point next = symbol.PositionHistory[symbol.PositionHistory.Count - historyDepth - 1];

                    // Only orthogonal neighbours one step apart count. Diagonals do not.
                    if (active.X == next.X && Math.Abs(active.Y - next.Y) == 1
                        || active.Y == next.Y && Math.Abs(active.X - next.X) == 1)
                    {
                        if (!newMatches.Contains(symbol))
                        {
                            newMatches.Add(symbol);
                            recheckneeded = true;
                        }
                    }

                }
            }

            foreach (Symbol match in newMatches)
            {
                others.Remove(match);
                matched.Add(match);
            }

            if (recheckneeded)
            {
                // The check repeats until no symbol joins, acting as a flood fill over adjacent
                // positions. Example: a candidate at (2,2) with others at (2,3) and (2,4) adds
                // (2,3) first and (2,4) on the recheck, and the group of 3 returns true.
                return WillCauseMatchThree(matched, others, historyDepth);
            }

            return matched.Count >= 3;
        }

        //---------------------------------------------------------------------------------------

        public virtual int SymbolsAffectedCount()
        {
            // The same Length also feeds the budget estimate.
            return Config.Length;
        }
    }
}
