/*
 * Checks the reel through small configs built as single-quoted JSON strings: seven weighted
 * symbols, a three-tier pay table and one or more operation configs per test. Reel assembles the
 * config and constructs the reel. Apply resets the scalar and applies one operation to a bare grid
 * with a budget of 1000, asserting that it succeeded; other tests run whole spins on a
 * MachineState. Filled, Connected and At turn grids and results into lists and "x,y" strings that
 * can be compared.
 */
using Collapsing;
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    public class CollapsingReelTests
    {
        /// <summary>
        /// WeightedSymbols indexes 0 to 6 follow this order; only the four card symbols are
        /// junkable.
        /// </summary>
        const string Symbols = @"
            { 'Name': 'Ace', 'Weight': 10, 'IsJunkable': true },
            { 'Name': 'King', 'Weight': 10, 'IsJunkable': true },
            { 'Name': 'Queen', 'Weight': 10, 'IsJunkable': true },
            { 'Name': 'Jack', 'Weight': 10, 'IsJunkable': true },
            { 'Name': 'Bomb', 'Weight': 1, 'Wild': true, 'IsSpecial': true, 'PatternType': 'SmallSquare' },
            { 'Name': 'Scatter', 'Weight': 1, 'IsSpecial': true },
            { 'Name': 'Charm', 'Weight': 1, 'IsSpecial': true }";

        /// <summary>
        /// Tiers at 1, 2 and 4 matches; only the 2-match tier grants Gems.
        /// </summary>
        const string PayTable = @"{ 'PayHierarchy': [
            { 'Matches': 1, 'Score': 1, 'Multiplier': 1, 'Symbols': [ 'Ace', 'King', 'Queen', 'Jack' ], 'ResourceGrants': [] },
            { 'Matches': 2, 'Score': 5, 'Multiplier': 2, 'Symbols': [ 'Ace', 'King', 'Queen', 'Jack' ], 'ResourceGrants': [ { 'Name': 'Gems', 'Amount': 1 } ] },
            { 'Matches': 4, 'Score': 10, 'Multiplier': 4, 'Symbols': [ 'Ace', 'King', 'Queen', 'Jack' ], 'ResourceGrants': [] } ] }";

        /// <summary>
        /// Extra fields go first so that a "$type" among them is the object's first property, where
        /// Json.NET reads it by default. Extra grants are appended inside the ResourceGrant array
        /// after the single Credits grant.
        /// </summary>
        static string Op(string name, string extra = "", string grants = "")
        {
            return "{ " + extra + "'Name': '" + name + "', 'Weight': 1, 'Length': 3, 'BetResource': 'Credits', "
                + "'ResourceGrant': [ { 'Name': 'Credits', 'Amount': 1 }" + grants + " ] }";
        }

        /// <summary>
        /// Starts with a comma so it can follow the Credits grant.
        /// </summary>
        const string TwoGems = ", { 'Name': 'Gems', 'Amount': 2 }";

        /// <summary>
        /// A Charm operation that buffs a two-cell pattern with a Glow buff of the given stack
        /// behaviour and lifetime in spins.
        /// </summary>
        static string Buff(string behavior, int spins = 2)
        {
            return Op("Charm", "'$type': 'Collapsing.CellBuffOperationConfig, Collapsing', 'SymbolName': 'Charm', "
                + "'Pattern': { 'Positions': [ { 'X': 0, 'Y': 0 }, { 'X': 1, 'Y': 0 } ] }, "
                + "'BuffToApply': { '$type': 'Collapsing.CellBuffConfig, Collapsing', 'Name': 'Glow', 'SpinsUntilExpire': " + spins + ", 'Behavior': '" + behavior + "' }, ");
        }

        const string Transform = "'$type': 'Collapsing.TransformConfig, Collapsing', 'TransformInto': { 'Name': 'Gem', 'Wild': true, 'IsSpecial': true, 'PatternType': 'SmallSquare' }, ";

        const string GemMatch = "'$type': 'Collapsing.MatchWithTransformConfig, Collapsing', 'SymbolToMatch': 'gem', ";

        static CollapsingReel Reel(string operations, string scalar = "PayPerSymbolPayoutScalar", int maxOperations = 3,
            string payouts = "{ 'MinMultiplier': 0, 'MaxMultiplier': 0, 'Weight': 1 }", int width = 5, int height = 5, uint seed = 7, string mask = null)
        {
            // The default mask is width columns of height trues; width 3 and height 2 give
            // "[true,true],[true,true],[true,true]".
            mask = mask ?? string.Join(",", Enumerable.Repeat("[" + string.Join(",", Enumerable.Repeat("true", height)) + "]", width));
            var config = CollapsingReel.Load<CollapsingReelConfig>("{ 'GridWidth': " + width + ", 'GridHeight': " + height
                + ", 'GridMask': [" + mask + "], 'Seed': " + seed + ", 'PayoutScalarClass': '" + scalar
                + "', 'OperationLimiterClass': 'UpToMaxOperationLimiter', 'Payouts': [" + payouts + "], "
                + "'WeightedSymbols': [" + Symbols + "], 'GridOperations': [" + operations + "] }");
            // Each call makes a new reel, so equal seeds repeat the same draws.
            return new CollapsingReel(config, CollapsingReel.Load<PayPerSymbolConfig>(PayTable), maxOperations);
        }

        static GridOperationResult Apply(CollapsingReel reel, int operation, Grid grid)
        {
            GridOperationResult result;
            // Resetting first keeps earlier applications from changing this one's pay.
            reel.PayoutScalar.ResetPayoutState();
            Assert.True(reel.Operations[operation].TryApplyToGrid(1000, 0, reel.PayoutScalar, grid, out result));
            return result;
        }

        /// <summary>
        /// Filled cells are those whose symbol has a Config; empty ones have none.
        /// </summary>
        static List<Symbol> Filled(Grid grid)
        {
            return grid.Cells.Cast<GridCell>().Select(c => c.Symbol).Where(s => s.Config != null).ToList();
        }

        static bool Connected(List<Symbol> group)
        {
            // Grows the reached list while walking it, adding every group cell one step across or
            // down from a reached cell. The group is connected when all of it is reached. It needs
            // a non-empty group.
            var reached = new List<Symbol>() { group[0] };
            for (int i = 0; i < reached.Count; i++)
            {
                reached.AddRange(group.Where(s => !reached.Contains(s) && Math.Abs(s.X - reached[i].X) + Math.Abs(s.Y - reached[i].Y) == 1).ToList());
            }
            return reached.Count == group.Count;
        }

        static string At(GridPointResult point)
        {
            return point.X + "," + point.Y;
        }

        static string At(Symbol symbol)
        {
            return symbol.X + "," + symbol.Y;
        }

        [Fact]
        public void SpinIsAcceptedWithEveryCellFilledAndNoMatchLeft()
        {
            var reel = Reel(Op("Match3"), payouts: "{ 'MinMultiplier': 3, 'MaxMultiplier': 9, 'Weight': 1 }");
            var state = new MachineState();

            for (int spin = 0; spin < 3; spin++)
            {
                var nodes = reel.Spin(state);
                var last = nodes[nodes.Count - 1].Grid;

                Assert.All(last.Cells.Cast<GridCell>(), c => Assert.NotNull(c.Symbol.Config));
                Assert.Empty(last.HasRemainingOperations(reel.Operations));
                Assert.InRange(nodes.Sum(n => n.Score), 3, 9);
                // Every selected operation placed exactly the configured Length of 3.
                Assert.All(nodes.SelectMany(n => n.SelectedOperations), o => Assert.Equal(3, o.WinningSymbols.Count));
            }
            // One band, selected once per accepted spin.
            Assert.Equal(3, state.Data.PayoutSelected.Values.Single());
            // Each attempt explores at least one node, so nodes explored can never be fewer than
            // attempts.
            Assert.True(state.Data.NodesExplored >= state.Data.SpinsAttempted);
        }

        [Fact]
        public void MaskedCellsKeepTheirPlaceThroughTheCascade()
        {
            // Only the centre cell (1,1) is masked out; it must stay the one cell unable to hold a
            // symbol on every node.
            var mask = "[true,true,true],[true,false,true],[true,true,true]";
            var reel = Reel(Op("Match3"), payouts: "{ 'MinMultiplier': 3, 'MaxMultiplier': 9, 'Weight': 1 }", width: 3, height: 3, mask: mask);

            var nodes = reel.Spin(new MachineState());

            Assert.True(nodes.Sum(n => n.Score) >= 3);
            Assert.All(nodes, n => Assert.Equal(new[] { "1,1" }, n.Grid.Cells.Cast<GridCell>().Select(c => c.Symbol).Where(s => !s.CanHaveSymbol).Select(At)));
        }

        [Fact]
        public void MatchNPlacesAConnectedGroupOfOneKind()
        {
            var reel = Reel(Op("Match3"));
            var grid = new Grid(5, 5);

            var result = Apply(reel, 0, grid);

            var group = Filled(grid);
            Assert.Equal(3, group.Count);
            Assert.True(Connected(group));
            Assert.Single(group.Select(s => s.Config.Name).Distinct());
            Assert.Equal(group.Select(At).OrderBy(s => s), result.GridPoints.Select(At).OrderBy(s => s));
            // The pay is 3 here against 15 in the scalar test below, which notifies the scalar of
            // the operation before applying it.
            Assert.Equal(3, result.Payout);
        }

        [Fact]
        public void WildBombPlacesBombFuseAndBlastedCells()
        {
            var reel = Reel(Op("WildBomb", "'SpecialSymbol': 'Bomb', "));
            var grid = new Grid(5, 5);

            var result = (BombGridOperationResult)Apply(reel, 0, grid);

            var bomb = grid.GetSymbolAt(result.BombPoint.X, result.BombPoint.Y);
            Assert.Equal("Bomb", bomb.Config.Name);
            Assert.Equal(2, result.FusePoints.Count);
            var fuse = result.FusePoints.Select(p => grid.GetSymbolAt(p.X, p.Y)).ToList();
            Assert.Single(fuse.Select(s => s.Config.Name).Distinct());
            Assert.True(Connected(fuse.Concat(new[] { bomb }).ToList()));
            Assert.NotEmpty(result.BlastedPoints);
            Assert.All(result.BlastedPoints, p =>
            {
                Assert.True(grid.GetSymbolAt(p.X, p.Y).MarkedForJunk);
                // Every blasted cell is in the ring of eight around the bomb.
                Assert.InRange(Math.Max(Math.Abs(p.X - bomb.X), Math.Abs(p.Y - bomb.Y)), 1, 1);
            });
            // The bomb, two fuse cells and the blasted ones.
            Assert.Equal(3 + result.BlastedPoints.Count, result.GridPoints.Count);

            // The budget check counts the chained bomb: a budget of exactly what the blast pays is refused.
            var chained = Op("WildBomb", "'SpecialSymbol': 'Bomb', 'CascadeLength': 1, ");
            // Both reels use the default seed, so the second repeats the first's draws and meets
            // exactly the payout measured here as its budget.
            double paid = Apply(Reel(chained), 0, new Grid(5, 5)).Payout;
            reel = Reel(chained);
            reel.PayoutScalar.ResetPayoutState();
            GridOperationResult refused;
            Assert.False(reel.Operations[0].TryApplyToGrid(paid, 0, reel.PayoutScalar, new Grid(5, 5), out refused));
        }

        [Fact]
        public void TransformTurnsTheLowestGroupCellIntoItsTarget()
        {
            var reel = Reel(Op("Transform", Transform));
            var grid = new Grid(5, 5);

            var result = (TransformOperationResult)Apply(reel, 0, grid);

            var group = Filled(grid);
            var transformed = group.Single(s => s.IsTransformed);
            Assert.Equal("Gem", transformed.CurrentSymbolConfig.Name);
            // The transformed cell is the group's cell with the lowest Y, and it is left out of
            // the result's GridPoints.
            Assert.Equal(group.Min(s => s.Y), transformed.Y);
            Assert.Equal(transformed.X, result.TransformPosition.X);
            Assert.Equal(transformed.Y, result.TransformPosition.Y);
            Assert.Equal(group.Where(s => s != transformed).Select(At).OrderBy(s => s), result.GridPoints.Select(At).OrderBy(s => s));
        }

        [Fact]
        public void MatchWithTransformGrowsAMatchFromTheTransformedCell()
        {
            var reel = Reel(Op("Transform", Transform) + "," + Op("GemMatch", GemMatch));
            var grid = new Grid(5, 5);
            Apply(reel, 0, grid);
            var gem = Filled(grid).Single(s => s.IsTransformed);
            // The transformed cell falls onto the next board, as a collapse carries it.
            grid = new Grid(5, 5);
            // Only the gem is placed, so the match can grow around it alone.
            grid.PlaceSymbol(gem.X, gem.Y, gem);

            var result = (BombGridOperationResult)Apply(reel, 1, grid);

            Assert.Equal(At(gem), At(result.BombPoint));
            // Matching consumes the transform: the gem becomes the bomb point and is no longer
            // transformed.
            Assert.False(gem.IsTransformed);
            Assert.Equal(2, result.FusePoints.Count);
            var fuse = result.FusePoints.Select(p => grid.GetSymbolAt(p.X, p.Y)).ToList();
            Assert.True(Connected(fuse.Concat(new[] { gem }).ToList()));
            Assert.All(fuse, s => Assert.False(s.Config.IsSpecial));
            Assert.All(result.BlastedPoints, p => Assert.True(grid.GetSymbolAt(p.X, p.Y).MarkedForJunk));
        }

        [Fact]
        public void CellBuffsFollowTheirStackBehavior()
        {
            var reel = Reel(Buff("Stack") + "," + Buff("Replace") + "," + Buff("DenyDuplicate"));
            var added = new List<int>();
            var removed = new List<int>();
            for (int operation = 0; operation < 3; operation++)
            {
                // A fresh one-cell grid each time, so the two applications are linked only by the
                // Buffs handed over.
                var first = new Grid(1, 1);
                Apply(reel, operation, first);
                var second = (CellBuffGridOperationResult)Apply(reel, operation, new Grid(1, 1) { Buffs = first.Buffs });
                Assert.Equal("Charm", second.SourceCell.Symbol.Config.Name);
                added.Add(second.BuffedCells.Count);
                removed.Add(second.RemovedBuffs.Count);
            }

            // Stack adds without removing, Replace removes the old buff and adds the new, and
            // DenyDuplicate does neither while the first buff is active.
            Assert.Equal(new[] { 1, 1, 0 }, added);
            Assert.Equal(new[] { 0, 1, 0 }, removed);
        }

        [Fact]
        public void CellBuffsLastAcrossSpinsUntilTheyExpire()
        {
            var reel = Reel(Buff("DenyDuplicate"), payouts: "{ 'MinMultiplier': 1, 'MaxMultiplier': 1, 'Weight': 1 }", width: 1, height: 1);
            // With a single-cell grid and one operation, each spin's buff lands on (0,0), the cell
            // probed below.
            var buff = ((CellBuffOperationConfig)reel.Config.GridOperations[0]).BuffToApply;
            var cell = new[] { new Point(0, 0) };
            var state = new MachineState();

            reel.Spin(state);
            var saved = state.Buffs.Clone();
            // After one spin the buff is still active, so a duplicate is denied; the clone leaves
            // state.Buffs untouched.
            Assert.Empty(state.Buffs.Clone().TryApply(buff, cell).AddedBuffs);
            var second = reel.Spin(state);
            // The second spin's buff finds the cell still buffed. After that spin, with a lifetime
            // of 2, the buff has expired and can be added again.
            Assert.Empty(((CellBuffGridOperationResult)second[0].SelectedOperationsResults[0]).BuffedCells);
            Assert.Single(state.Buffs.TryApply(buff, cell).AddedBuffs);

            // A spin from a saved copy of the buffs ticks that copy's own counts.
            state.Buffs = saved;
            reel.Spin(state);
            Assert.Single(state.Buffs.TryApply(buff, cell).AddedBuffs);
        }

        [Fact]
        public void SplatterPlacesAScatterAndCountSymbolsOfOneKind()
        {
            var reel = Reel(Op("Splatter", "'SpecialSymbol': 'Scatter', 'MinSymbols': 2, 'MaxSymbols': 4, ", TwoGems));
            var grid = new Grid(5, 5);

            var result = Apply(reel, 0, grid);

            var placed = Filled(grid);
            // Exactly one Scatter, plus 2 to 4 spawned symbols of one kind, the count
            // SymbolsAffectedCount reports.
            Assert.Single(placed, s => s.Config.Name == "Scatter");
            var spawned = placed.Where(s => s.Config.Name != "Scatter").ToList();
            Assert.InRange(spawned.Count, 2, 4);
            Assert.Equal(spawned.Count, reel.Operations[0].SymbolsAffectedCount());
            Assert.Single(spawned.Select(s => s.Config.Name).Distinct());
            Assert.Equal(placed.Count, result.GridPoints.Count);
            // The Gems grant from the operation config survives with its amount of 2.
            Assert.Equal(2, result.ResourceGrants.Single(r => r.Name == "Gems").Amount);

            // Equal bounds give exactly that count.
            var exact = Reel(Op("Splatter", "'SpecialSymbol': 'Scatter', 'MinSymbols': 3, 'MaxSymbols': 3, "));
            Apply(exact, 0, new Grid(5, 5));
            Assert.Equal(3, exact.Operations[0].SymbolsAffectedCount());
        }

        [Fact]
        public void EachScalarChosenByNamePaysByItsOwnRule()
        {
            var payouts = new List<double>();
            var gems = new List<double>();
            // Each scalar is resolved from its class name, which is checked against its runtime
            // type name.
            foreach (var scalar in new[] { "PayPerSymbolPayoutScalar", "PayPerCollapseSymbolPayoutScalar", "ScalePerSymbolScalar" })
            {
                var reel = Reel(Op("Match3", grants: TwoGems), scalar);
                Assert.Equal(scalar, reel.PayoutScalar.GetType().Name);
                reel.PayoutScalar.ResetPayoutState();
                reel.PayoutScalar.NotifyOperationAdded(reel.Operations[0]);
                GridOperationResult result;
                Assert.True(reel.Operations[0].TryApplyToGrid(1000, 0, reel.PayoutScalar, new Grid(5, 5), out result));
                payouts.Add(result.Payout);
                var granted = new GridOperationWithResults(reel.Operations[0], result).Payouts;
                // For every scalar the Credits payout equals result.Payout.
                Assert.Equal(result.Payout, granted.Single(r => r.Name == "Credits").Count);
                gems.Add(granted.Where(r => r.Name == "Gems").Sum(r => r.Count));
            }

            // Per symbol: 3 x tier score 5 after one operation; 3 x tier score 1 at the first
            // node; 3 x multiplier 2 at three symbols matched. The operation's own Gems grant
            // keeps its amount; the last scalar adds the tier's one.
            Assert.Equal(new[] { 15.0, 3.0, 6.0 }, payouts);
            Assert.Equal(new[] { 2.0, 2.0, 3.0 }, gems);

            // MatchWithTransform has no bomb symbol: the scalar counts the match it places.
            var transforming = Reel(Op("Transform", Transform) + "," + Op("GemMatch", GemMatch), "ScalePerSymbolScalar");
            transforming.PayoutScalar.NotifyOperationAdded(transforming.Operations[1]);
            Assert.Equal(3, transforming.PayoutScalar.GetCurrentPayoutState());
        }

        [Fact]
        public void LimiterCapsTheOperationsOfANode()
        {
            // Capped at one operation per node; the test expects the 6 to 30 band to need more
            // than one node.
            var reel = Reel(Op("Match3"), maxOperations: 1, payouts: "{ 'MinMultiplier': 6, 'MaxMultiplier': 30, 'Weight': 1 }");

            var nodes = reel.Spin(new MachineState());

            Assert.True(nodes.Count > 1);
            // The last node may have selected nothing, so only the others must hold exactly one.
            Assert.All(nodes.Take(nodes.Count - 1), n => Assert.Single(n.SelectedOperations));
        }

        [Fact]
        public void MisspeltClassNameFailsAtConstruction()
        {
            // "Scaler" names no class in the namespace, so Type.GetType with throwOnError throws
            // during construction.
            Assert.Throws<TypeLoadException>(() => Reel(Op("Match3"), "PayPerSymbolPayoutScaler"));
        }

        [Fact]
        public void RejectedAttemptIsRolledBackAndTriedAgain()
        {
            // With this seed the first attempt is rejected.
            var reel = Reel(Op("Match3"), "PayPerCollapseSymbolPayoutScalar", payouts: "{ 'MinMultiplier': 3, 'MaxMultiplier': 9, 'Weight': 1 }", seed: 4);
            var state = new MachineState();

            var nodes = reel.Spin(state);

            // More than one attempt was made, yet the accepted final grid has no match left.
            Assert.True(state.Data.SpinsAttempted > 1);
            Assert.Empty(nodes[nodes.Count - 1].Grid.HasRemainingOperations(reel.Operations));
        }

        [Fact]
        public void PayTableLooksUpTiersBelowBetweenAndPast()
        {
            var table = CollapsingReel.Load<PayPerSymbolConfig>(PayTable);
            var ace = new SymbolConfig() { Name = "Ace" };

            // A count below the first tier takes the first tier's score, one between tiers the
            // lower tier's, and one past the last tier the last one's.
            Assert.Equal(1, table.GetScoreForMatches(0));
            Assert.Equal(5, table.GetScoreForMatches(3));
            Assert.Equal(10, table.GetScoreForMatches(9));
            // The test expects a tier with score 0 to give its multiplier, 6, instead.
            Assert.Equal(6, CollapsingReel.Load<PayPerSymbolConfig>(PayTable.Replace("'Score': 10, 'Multiplier': 4", "'Score': 0, 'Multiplier': 6")).GetScoreForMatches(9));
            new ScalePerSymbolScalar(table);
            Assert.Equal(1, table.GetMultiplierForSymbolsAffected(0, ace));
            Assert.Equal(2, table.GetMultiplierForSymbolsAffected(3, ace));
            // Multipliers and grants follow the same tiers: 3 symbols give the 2-match tier's
            // multiplier 2 and its Gems, and 9 give the last tier's 4 and no grants.
            Assert.Equal(4, table.GetMultiplierForSymbolsAffected(9, ace));
            Assert.Equal("Gems", table.GetGrantsForSymbolsAffected(3, ace).Single().Name);
            Assert.Empty(table.GetGrantsForSymbolsAffected(9, ace));
        }

        [Fact]
        public void GetMatchesFindsStraightAndBentRuns()
        {
            var reel = Reel(Op("Match3"));
            Func<int[][], List<string>> matches = cells =>
            {
                var grid = new Grid(5, 5);
                foreach (var cell in cells)
                {
                    // 0 is Ace, 1 King and 4 the wild Bomb.
                    grid.PlaceSymbol(grid.GetSymbolAt(cell[0], cell[1]), reel.Config.WeightedSymbols[cell[2]], false);
                }
                // Matches are compared as sorted "x,y" strings.
                return reel.Operations[0].GetMatches(grid).Select(At).OrderBy(s => s).ToList();
            };

            // A run is reported from its ends; the king beside it is not part of it.
            Assert.Equal(new[] { "2,4", "4,4" }, matches(new[] { new[] { 2, 4, 0 }, new[] { 3, 4, 0 }, new[] { 4, 4, 0 }, new[] { 1, 4, 1 } }));
            // Three Kings turning a corner at (1,0) make one run, reported from (0,0) and (1,1);
            // two Aces and two Kings make no run of three.
            Assert.Equal(new[] { "0,0", "1,1" }, matches(new[] { new[] { 0, 0, 1 }, new[] { 1, 0, 1 }, new[] { 1, 1, 1 } }));
            Assert.Empty(matches(new[] { new[] { 0, 0, 0 }, new[] { 1, 0, 0 }, new[] { 2, 0, 1 }, new[] { 1, 1, 1 } }));

            // A wild joins a run of one kind, never two unlike kinds, at a run's start or inside a chain.
            Assert.Equal(new[] { "0,0", "2,0" }, matches(new[] { new[] { 0, 0, 4 }, new[] { 1, 0, 1 }, new[] { 2, 0, 1 } }));
            Assert.Empty(matches(new[] { new[] { 0, 0, 4 }, new[] { 1, 0, 0 }, new[] { 2, 0, 1 } }));
            Assert.Empty(matches(new[] { new[] { 0, 0, 0 }, new[] { 1, 0, 4 }, new[] { 2, 0, 1 } }));
        }
    }
}
