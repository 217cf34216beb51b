/*
 * Checks the geometry under the collapsing grid: which cells a pattern covers once a mask and the
 * board edges are applied, how pattern offsets are measured from the cell marked 1, the shape of
 * the named SmallT pattern, and how neighbour lookup orders its results and fails off the board.
 */
using Collapsing;
using Engine;
using System;
using System.Linq;
using Xunit;

// The lobby scripts share one scene and the patterns are built once per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class GridTests
    {
        [Fact]
        public void PatternCellsSkipMaskedAndOffBoardCells()
        {
            var mask = new bool[3, 3];
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    mask[x, y] = true;
                }
            }
            // Only (1,0) is masked out; every other cell of the 3x3 board stays usable.
            mask[1, 0] = false;
            var grid = Grid.FromMask(3, 3, mask);
            var pattern = GridPattern.FromArray(new int[,] { { 2, 2, 2 }, { 2, 1, 2 }, { 2, 2, 2 } });

            // Anchored at (0,0), the pattern centred on its 1 reaches offsets -1..1 on both axes.
            // Its on-board cells are (0,0), (1,0), (0,1) and (1,1). Removing the masked (1,0)
            // leaves the three cells asserted below.
            var cells = grid.GetCellsForPattern(pattern, new Point(0, 0));

            Assert.Equal(new[] { "0,0", "0,1", "1,1" }, cells.Select(c => c.X + "," + c.Y).OrderBy(s => s));
            // A masked cell still holds a symbol, so the mask only keeps it out of pattern
            // lookups.
            Assert.False(grid.GetSymbolAt(1, 0).isEmpty());
        }

        [Fact]
        public void FromArrayCentresOnTheOne()
        {
            var pattern = GridPattern.FromArray(new int[,] { { 0, 2 }, { 1, 0 } });

            // The 1 sits at [1,0] and the 2 at [0,1], giving the offset (0-1, 1-0) = (-1,1). The
            // first array index therefore maps to X and the second to Y, and cells holding 0
            // produce no position.
            Assert.Equal(new[] { "-1,1", "0,0" }, pattern.Positions.Select(p => p.X + "," + p.Y).OrderBy(s => s));
        }

        [Fact]
        public void SmallTIsTheRowAndColumnThroughItsCentre()
        {
            GridPattern.InitPatternsForGrid(5, 5);

            Assert.Equal(new[] { "-1,0", "0,-1", "0,0", "0,1", "1,0" }, GridPattern.Patterns["SmallT"].Positions.Select(p => p.X + "," + p.Y).OrderBy(s => s));
        }

        [Fact]
        public void AdjacentSymbolsThrowOffTheBoardAndListNeighboursInOrder()
        {
            var grid = new Grid(3, 2);

            // On a 3-wide board x runs 0..2, so x = 3 is off the board and throws.
            Assert.Throws<Exception>(() => grid.GetAdjacentSymbols(new Point(3, 0)));
            var neighbours = grid.GetAdjacentSymbols(new Point(1, 0));
            // Neighbours come left, right, then y+1. (1,-1) is absent because it lies off the
            // board.
            Assert.Equal(new[] { "0,0", "2,0", "1,1" }, neighbours.Select(s => s.X + "," + s.Y));
        }
    }
}
