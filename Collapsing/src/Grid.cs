/*
 * Holds a width-by-height board of GridCell objects, each carrying one Symbol, indexed as Cells[x,
 * y] with x as the column. It offers scans over the whole board (available symbols, starting
 * symbols, matches from a bank of IGridOperation), placement and transformation of symbols, and
 * four-way neighbour lookups. Placing or transforming a symbol marks the empty orthogonal
 * neighbours dirty with its config, and GetAdjacentEmptySymbolsSafeForSymbol later leaves out
 * empty neighbours whose DirtySymbols already hold that config. Clone and CloneAsEmpty build
 * independent copies, including a cloned BuffMediator, so a copy can be searched or changed while
 * this board stays as it is.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Collapsing
{
    public class Grid
    {
        private int width;
        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        private int height;
        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// Indexed [x, y], so the first dimension has Width entries and the second Height.
        /// </summary>
        private GridCell[,] cells;
        public GridCell[,] Cells
        {
            get { return this.cells; }
            set { this.cells = value; }
        }

        private BuffMediator buffs;
        public BuffMediator Buffs
        {
            get { return this.buffs; }
            set { this.buffs = value; }
        }

        /// <summary>
        /// Fills every position with a new GridCell at its own coordinates, so no cell is null
        /// after construction.
        /// </summary>
        public Grid(int width, int height)
        {
            this.Width = width;
            this.Height = height;
            this.Cells = new GridCell[width, height];
            this.Buffs = new BuffMediator();
            for (var y = 0; y < Height; y++)
            {
                for (var x = 0; x < Width; x++)
                {
                    this.Cells[x, y] = new GridCell(x, y);
                }
            }
        }

        /// <summary>
        /// Used only by Clone, which supplies its own cells and buffs, so building a default set of
        /// cells here is skipped.
        /// </summary>
        private Grid()
        {
        }

        /// <summary>
        /// Builds a full grid and then applies the mask to each cell and to the symbol the cell
        /// already holds; the mask is read as mask[x, y] and must cover at least width by height.
        /// </summary>
        public static Grid FromMask(int width, int height, bool[,] mask)
        {
		
            var grid = new Grid(width, height);
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var cell = grid.Cells[x, y];
                    cell.CanHoldSymbols = mask[x, y];
                    cell.Symbol.CanHaveSymbol = mask[x, y];
                }
            }
            return grid;
        }

        /// <summary>
        /// Gathers every operation's matches into one list in bank order; a symbol matched by more
        /// than one operation appears more than once, and an empty list means no operation found
        /// anything.
        /// </summary>
        public List<Symbol> HasRemainingOperations(List<IGridOperation> operationBank)
        {
            var results = new List<Symbol>();
            foreach (var operation in operationBank)
            {
                results.AddRange(operation.GetMatches(this).ToList());
            }
            return results;
        }

        /// <summary>
        /// Scans row by row, so results come out top row first and left to right within a row; a
        /// symbol must pass both IsAvailable for the config and CanStartNewOperation.
        /// </summary>
        public List<Symbol> GetAvailableStartingSymbolsForOperation(SymbolConfig symbolConfig)
        {
            var availSymbols = new List<Symbol>();
		
            for (var y = 0; y < Height; y++)
            {
                for (var x = 0; x < Width; x++)
                {
                    var symbol = GetSymbolAt(x, y);
                    if (symbol.IsAvailable(symbolConfig))
                    {
					
                        if (symbol.CanStartNewOperation)
                        {
                            availSymbols.Add(symbol);
                        }
                    }


                }
            }
            return availSymbols;
        }

        /// <summary>
        /// Calls MarkDirty on every position's symbol with the same config; there is no null check
        /// here, unlike CleanVisits.
        /// </summary>
        internal void DirtyEntireBoard(WeightedSymbolConfig symbolConfig)
        {
            for (var y = 0; y < Height; y++)
            {
                for (var x = 0; x < Width; x++)
                {
                    var symbol = GetSymbolAt(x, y);
                    symbol.MarkDirty(symbolConfig);

                }
            }
        }

        /// <summary>
        /// Same row-by-row scan as GetAvailableStartingSymbolsForOperation, without the
        /// CanStartNewOperation filter.
        /// </summary>
        public List<Symbol> GetAvailableSymbols(SymbolConfig symbolConfig)
        {
            var availSymbols = new List<Symbol>();
		
            for (var y = 0; y < Height; y++)
            {
                for (var x = 0; x < Width; x++)
                {
                    var symbol = GetSymbolAt(x, y);
                    if (symbol.IsAvailable(symbolConfig))
                    {
                        availSymbols.Add(symbol);
                    }


                }
            }
            return availSymbols;
        }

        public Symbol GetSymbolAt(int x, int y)
        {
            return Cells[x, y].Symbol;
        }

        /// <summary>
        /// Writes the symbol into the cell and then copies the cell's coordinates onto the symbol,
        /// so a placed symbol's X and Y always name the cell holding it; passing null clears the
        /// cell.
        /// </summary>
        public void PlaceSymbol(int x, int y, Symbol symbol)
        {
            Cells[x, y].Symbol = symbol;
		
            if (symbol != null)
            {
                symbol.X = x;
                symbol.Y = y;
            }
        }

        /// <summary>
        /// Does not move the symbol: it gives the symbol at its current X and Y a new config in
        /// place and flags it as a matching cell.
        /// </summary>
        public void PlaceSymbol(Symbol symbol, SymbolConfig symbolConfig, bool dirtyNeighbors=true)
        {
            symbol.Config = symbolConfig;
            symbol.MatchingCell = true;

            // Skipping this leaves empty neighbours without the dirty mark, so
            // GetAdjacentEmptySymbolsSafeForSymbol would not filter them for this config.
            if (dirtyNeighbors)
                DirtyNeighbors(new Point(symbol.X, symbol.Y), symbolConfig);
        }

        /// <summary>
        /// Records the new config in the symbol's history without changing its Config, then marks
        /// empty neighbours dirty with the new config.
        /// </summary>
        public void TransformSymbol(Symbol symbol, SymbolConfig symbolConfig)
        {
            symbol.TransformHistory.Add(symbolConfig);
            DirtyNeighbors(new Point(symbol.X, symbol.Y), symbolConfig);

        }

        /// <summary>
        /// Goes through GetAdjacentEmptySymbols, so a position off the board throws rather than
        /// being ignored.
        /// </summary>
        public void DirtyNeighbors(Point pos, SymbolConfig symbol)
        {

            var emptyAdj = GetAdjacentEmptySymbols(new Point(pos.X, pos.Y));
		
            foreach (var emptySymbol in emptyAdj)
            {
                emptySymbol.MarkDirty(symbol);
            }
        }

        /// <summary>
        /// Starts from a full Clone and then replaces each position with a fresh clone of this
        /// grid's symbol whose Config is null, keeping the symbol's other state.
        /// </summary>
        public Grid CloneAsEmpty()
        {
            var grid = Clone();
            for (var x = 0; x < Width; x++)
            {
                for (var y = 0; y < Height; y++)
                {
                    var newCell = GetSymbolAt(x, y).Clone();
                    newCell.Config = null;
                    grid.PlaceSymbol(x, y, newCell);
                }
            }
            return grid;

        }

        /// <summary>
        /// Resets the visited flag on every symbol so that a new traversal starts clean; the
        /// reverse loop order has no effect on the result, and null symbols are skipped.
        /// </summary>
        public void CleanVisits()
        {
            for (var x = Width - 1; x >= 0; x--)
            {
                for (var y = Height - 1; y >= 0; y--)
                {
                    var symbol = GetSymbolAt(x, y);
                    if (symbol != null)
                    {
                        symbol.HasBeenVisited = false;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the left, right, upper and lower neighbours in that order, dropping any that
        /// fall off the board; a corner gives two, an edge three, an inner cell four. There is no
        /// check that the position itself lies on the board.
        /// </summary>
        public List<Symbol> GetAllAdjacentSymbols(Point position)
        {
            var results = new List<Symbol>();
            Symbol symbol = null;
            if (position.X > 0)
            {
                symbol = GetSymbolAt(position.X - 1, position.Y);
                results.Add(symbol);
            }
            if (position.X < Width - 1)
            {
                symbol = GetSymbolAt(position.X + 1, position.Y);
                results.Add(symbol);
            }

            if (position.Y > 0)
            {
                symbol = GetSymbolAt(position.X, position.Y - 1);
                results.Add(symbol);
            }

            if (position.Y < Height - 1)
            {
                symbol = GetSymbolAt(position.X, position.Y + 1);
                results.Add(symbol);
            }
            return results;
        }

        /// <summary>
        /// Each neighbour's isEmpty is called directly, so a null symbol in a neighbouring cell
        /// would throw.
        /// </summary>
        public List<Symbol> GetAdjacentEmptySymbols(Point position)
        {
            return GetAdjacentSymbols(position).Where(c => c.isEmpty()).ToList();
        }

        /// <summary>
        /// Same neighbour order as GetAllAdjacentSymbols, but it throws first when the position
        /// lies off the board.
        /// </summary>
        public List<Symbol> GetAdjacentSymbols(Point position)
        {
            if (!IsInGrid(position))
            {
                throw new Exception(string.Format("point ({0} {1}) is off the grid", position.X, position.Y));
            }
            var results = new List<Symbol>();
            Symbol symbol = null;
            if (position.X > 0)
            {
                symbol = GetSymbolAt(position.X - 1, position.Y);
                results.Add(symbol);
            }
            if (position.X < Width - 1)
            {
                symbol = GetSymbolAt(position.X + 1, position.Y);
                results.Add(symbol);
            }

            if (position.Y > 0)
            {
                symbol = GetSymbolAt(position.X, position.Y - 1);
                results.Add(symbol);
            }

            if (position.Y < Height - 1)
            {
                symbol = GetSymbolAt(position.X, position.Y + 1);
                results.Add(symbol);
            }
            return results;
        }

        /// <summary>
        /// Keeps an empty neighbour only if it has not been marked dirty with this config, so a
        /// config is not offered a cell that already sits next to that same config.
        /// </summary>
        public List<Symbol> GetAdjacentEmptySymbolsSafeForSymbol(Point position, SymbolConfig symbolConfig)
        {
            if (!IsInGrid(position))
            {
                throw new Exception(string.Format("point ({0} {1}) is off the grid", position.X, position.Y));
            }
            var results = new List<Symbol>();

            var adjacents = GetAllAdjacentSymbols(position);
            foreach (var symbol in adjacents)
            {
                if (symbol.isEmpty() && !symbol.DirtySymbols.Contains(symbolConfig))
                {
                    results.Add(symbol);
                }
            }
            return results;
        }

        /// <summary>
        /// Each pattern offset is added to the centre; positions off the board or in cells that
        /// cannot hold symbols are dropped without error. For example, offset (-1, 0) at centre (0,
        /// 3) gives (-1, 3), which is skipped.
        /// </summary>
        public List<GridCell> GetCellsForPattern(GridPattern pattern, Point center)
        {
            var results = new List<GridCell>();
            foreach (var pos in pattern.Positions)
            {
                if (IsInGrid(new Point(center.X + pos.X, center.Y + pos.Y)))
                {
                    var cell = this.Cells[center.X + pos.X, center.Y + pos.Y];
                    if (cell.CanHoldSymbols)
                    {
                        results.Add(cell);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Clones every cell and the buffs into a new Grid; the empty flag does nothing more than
        /// clear MarkedForJunk on each cloned symbol.
        /// </summary>
        public Grid Clone(bool empty = false)
        {
            var cells = new GridCell[this.Width, this.Height];
            for (var y = 0; y < Height; y++)
            {
                for (var x = 0; x < Width; x++)
                {
                    cells[x, y] = this.Cells[x, y].Clone();
                    if (empty)
                    {
                        cells[x, y].Symbol.MarkedForJunk = false;
                    }
                }
            }
            return new Grid()
            {
                Width = this.Width,
                Height = this.Height,
                Cells = cells,
                Buffs = this.Buffs.Clone(),
            };
        }

        /// <summary>
        /// Prints one line per row, each value followed by a tab; a null symbol prints "EMPTY" plus
        /// its own tab, so that cell ends up with two tabs.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            for (var y = 0; y < Height; y++)
            {
                for (var x = 0; x < Width; x++)
                {
                    var symbol = this.GetSymbolAt(x, y);
                    if (symbol == null)
                    {
                        builder.Append("EMPTY\t");
                    }
                    else
                    {
                        builder.Append(symbol.ToString());
                    }
                    builder.Append("\t");

                }
                builder.Append("\n");
            }
            return builder.ToString();
        }

        internal bool IsInGrid(Point position)
        {
            return position.X >= 0 && position.X < Width && position.Y >= 0 && position.Y < Height;
        }


    }
}
