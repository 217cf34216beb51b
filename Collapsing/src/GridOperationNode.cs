using Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    /// <summary>
    /// One step of a cascade, holding the grid, its symbol columns and the operations chosen on it,
    /// so the step can be rolled back as a unit.
    /// </summary>
    public class GridOperationNode
    {
        public double Score { get; set; }

        public List<Resource> ResourceGrants { get; set; }
        public Grid Grid { get; set; }

        public List<Symbol>[] SymbolColumns { get; set; }

        private IPayoutScalar PayoutScalar { get; set; }

        private IGridOperationLimiter OperationLimiter { get; set; }

        public Stack<GridOperationWithResults> SelectedOperations { get; protected set; }

        public List<GridOperationResult> SelectedOperationsResults { get; protected set; }

        public int ScalarState { get; private set; }

        private LCG Rand { get; set; }

        public GridOperationNode(IPayoutScalar payoutScalar, IGridOperationLimiter operationLimiter, LCG rand)
        {
            PayoutScalar = payoutScalar;
            OperationLimiter = operationLimiter;
            SelectedOperations = new Stack<GridOperationWithResults>();
            SelectedOperationsResults = new List<GridOperationResult>();
            ResourceGrants = new List<Resource>();
            ScalarState = payoutScalar.GetCurrentPayoutState();
            Rand = rand;
        }

        /// <summary>
        /// Allows you to spawn another grid operation node that can be collapsed with more grid operations
        /// </summary>
        public GridOperationNode SpawnNewNode()
        {
            var newNode = new GridOperationNode(PayoutScalar, OperationLimiter, Rand);
            newNode.CloneGridAndSymbolColumns(this.Grid, this.SymbolColumns);
            return newNode;
        }

        /// <summary>
        /// Clones the source grid and symbol columns into this node
        /// </summary>
        /// <param name="sourceGrid">The grid to clone</param>
        /// <param name="sourceSymbolColumns">The symbol columns to clone</param>
        private void CloneGridAndSymbolColumns(Grid sourceGrid, List<Symbol>[] sourceSymbolColumns)
        {

            // Maps each source symbol to its clone so grid cells and cross-references between
            // symbols point at the new copies, not the originals.
            Dictionary<Symbol, Symbol> oldToNewSymbol = new Dictionary<Symbol, Symbol>();

            //Clone Symbol Column
            SymbolColumns = new List<Symbol>[sourceSymbolColumns.Length];
            for (int x = 0; x < sourceSymbolColumns.Length; x++)
            {
                var sourceColumn = sourceSymbolColumns[x];
                SymbolColumns[x] = new List<Symbol>();
                for (int y = 0; y < sourceColumn.Count; y++)
                {
                    var oldSymbol = sourceColumn[y];
                    var symbol = oldSymbol.Clone();
                    SymbolColumns[x].Add(symbol);
                    // Add throws on a duplicate, so a symbol appearing twice across the source
                    // columns stops the clone.
                    oldToNewSymbol.Add(oldSymbol, symbol);
                }
            }

            //Clone Grid
            this.Grid = new Grid(sourceGrid.Width, sourceGrid.Height);
            for (int x = 0; x < sourceGrid.Width; x++)
            {
                for (int y = 0; y < sourceGrid.Height; y++)
                {
                    var symbol = sourceGrid.GetSymbolAt(x, y);
                    // Every grid cell must hold a symbol from the source columns; otherwise the
                    // grid and the columns are out of step, and the clone fails rather than mixing
                    // old and new symbols.
                    if (oldToNewSymbol.ContainsKey(symbol))
                    {
                        var newSymbol = oldToNewSymbol[symbol];
                        this.Grid.PlaceSymbol(x, y, newSymbol);
                        // References are remapped only once every symbol is cloned, since they may
                        // point into any column.
                        newSymbol.UpdateReferences(oldToNewSymbol);
                    }
                    else
                    {
                        throw new Exception("Grid and Symbol Column mismatch during clone operation. Cannot find correesponding grid cell in symbol column");
                    }
                }
            }

            // Buffs are cloned so changes made by this node do not alter the parent node's grid.
            this.Grid.Buffs = sourceGrid.Buffs.Clone();
        }

        /// <summary>
        /// Columns are filled top row first, so index 0 holds the symbol at Height - 1 and the
        /// bottom cell comes last, where CreateFinalGrid appends new symbols.
        /// </summary>
        public void BuildSymbolColumnsFromGrid()
        {
            SymbolColumns = new List<Symbol>[this.Grid.Width];
            for (int x = 0; x < this.Grid.Width; x++)
            {
                SymbolColumns[x] = new List<Symbol>();
                for (int y = this.Grid.Height - 1; y >= 0; y--)
                {
                    SymbolColumns[x].Add(this.Grid.GetSymbolAt(x,y));
                }
            }
        }
        
        /// <summary>
        /// Keeps adding to the chain of operations until the max payout has been met, or the payout scalar triggers the end of collapsing
        /// </summary>
        public void PopulateUntil(MachineState state, double remainingPayout, double maxNegative, Func<IEnumerable<IGridOperation>> calculateValidOperations)
        {
            // Operations are chosen by weight; a Sum of zero means nothing valid is left and the
            // loop ends.
            var gridOperationTable = new WeightedTable<IGridOperation>(o => o.Weight, calculateValidOperations());
            var skippedList = new List<IGridOperation>();
            // The limiter is optional; when it is null only the payout budget and the table can
            // end the loop.
            if (OperationLimiter != null)
            {
                OperationLimiter.Start(Rand);
            }

            // The loop needs budget above both zero and maxNegative; one grant can still push
            // remainingPayout below either.
            while (gridOperationTable.Sum > 0 && remainingPayout > maxNegative && remainingPayout > 0)
            {
                if (OperationLimiter != null && OperationLimiter.ShouldStop(this, this.Grid))
                {
                    break;
                }

                IGridOperation selectedGridOperation = gridOperationTable.Select(Rand.Next(gridOperationTable.Sum));

                if (selectedGridOperation.BetResource == null || selectedGridOperation.BetResource == "")
                {
                    throw new Exception("Bet Resource is not set for operation: " + selectedGridOperation.Name);
                }

                // Attempts are counted before TryApplyToGrid, so attempts minus selections gives
                // the rejected tries.
                state.Data.GridOperationsAttempted.Increment(selectedGridOperation);

                GridOperationResult result;
                
                if (selectedGridOperation.TryApplyToGrid(remainingPayout, maxNegative, PayoutScalar, Grid, out result))
                {
                    state.Data.GridOperationsSelected.Increment(selectedGridOperation);

                    IEnumerable<ResourceModifier> resourceGrants = new List<ResourceModifier>();

                    if (selectedGridOperation.BetResource == null || result .ResourceGrants == null || result == null || selectedGridOperation == null)
                                            {
                        CollapsingLogger.Log("Tracer: ");
                    }
                    try
                    {
                         // Only grants whose name matches the bet resource, ignoring case, count
                         // against the budget and the score; other grants are still recorded in
                         // ResourceGrants.
                         resourceGrants = result.ResourceGrants.Where(p => p.Name.ToLower() == selectedGridOperation.BetResource.ToLower());
                    }
                    catch (Exception)
                    {
                        CollapsingLogger.Log("Tracer: ");
                        resourceGrants = new List<ResourceModifier>();
                    }
                    
                    GridOperationWithResults newGridOperationWithResult = new GridOperationWithResults(selectedGridOperation, result);
                    // Payouts holds one entry per grant of the result, each at the grant's own
                    // amount.
                    this.ResourceGrants.AddRange(newGridOperationWithResult.Payouts);


                    // Pushed onto a stack, so the latest operation is on top.
                    SelectedOperations.Push(newGridOperationWithResult);
                    SelectedOperationsResults.Add(result);

                    foreach (var resource in resourceGrants)
                    {
                        Score += resource.Amount;
                        remainingPayout -= resource.Amount;
                    }

                    PayoutScalar.NotifyOperationAdded(selectedGridOperation);
                    // The scalar is told after every accepted operation, so weights and state can
                    // shift within one node.
                    ScalarState = PayoutScalar.GetCurrentPayoutState();

                    //recalculate all valid operations since the grid has been updated
                    gridOperationTable = new WeightedTable<IGridOperation>(o => o.Weight, calculateValidOperations());
                    skippedList.ForEach(o => gridOperationTable.Remove(o));
                }
                else
                {
                    // A rejected operation is left out for the rest of this node, even after later
                    // operations change the grid.
                    skippedList.Add(selectedGridOperation);
                    gridOperationTable.Remove(selectedGridOperation);
                }
            }

            // This runs before the final grid is built, so every symbol carried into the next node
            // is kept from starting a new operation.
            PreventStartingOnAllExistingCells();

            this.Grid = CreateFinalGrid();

            PayoutScalar.NotifyNodeAdded(this);
        }

        private void PreventStartingOnAllExistingCells()
        {
            for (int x = 0; x < this.Grid.Width; x++)
            {
                for (int y = this.Grid.Height - 1; y >= 0; y--)
                {
                    this.Grid.GetSymbolAt(x, y).CanStartNewOperation = false;
                }
            }
        }

        /// <summary>
        /// Cascades all of the grid columns down to their basic positions (no empty spaces at bottom left), drops new symbols in the empty spaces
        /// </summary>
        private Grid CreateFinalGrid()
        {
            // Read from the current grid before it is replaced, since result points are positions
            // in this grid.
            var operationSymbols = GetAllOperationResultSymbols();

            Grid finalGrid = new Grid(this.Grid.Width, this.Grid.Height);
            finalGrid.Buffs = this.Grid.Buffs.Clone();
            
            for (int x = 0; x < this.Grid.Width; x++)
            {
                //one new symbol for every non-transformed operation symbol in this column
                var remainingSymbols = operationSymbols.Where(s => s.X == x && !s.IsTransformed).ToArray();
                for (int i = 0; i < remainingSymbols.Length; i++)
                {
                    //add new Empty Symbols 
                    SymbolColumns[x].Add(new Symbol(x, this.Grid.Height - SymbolColumns[x].Count - 1, true));
                }

                // Only empty (new) and transformed symbols fall; masked cells, which never hold a
                // symbol, keep their row. Together they must equal Height, e.g. Height 5 with 2
                // removed gives 3 kept plus 2 new.
                var symbolQueue = SymbolColumns[x].Where(s => s.isEmpty() || s.IsTransformed ).ToList();
                var maskedSymbols = SymbolColumns[x].Where(s => !s.CanHaveSymbol).OrderBy(s => s.Y).ToList();
                if (symbolQueue.Count + maskedSymbols.Count != this.Grid.Height)
                {
                    throw new Exception(string.Format("Unmatched column heights in Final Symbol Queue Expected {0} got {1}", this.Grid.Height, symbolQueue.Count + maskedSymbols.Count));
                }
                // Columns run top to bottom, so reversing puts the bottom symbol at y = 0 and the
                // new symbols at the top.
                symbolQueue.Reverse();
                maskedSymbols.ForEach(s => symbolQueue.Insert(s.Y, s));

                for (int y = 0; y < this.Grid.Height; y++)
                {
                    var symbol = symbolQueue[y];
                    finalGrid.PlaceSymbol(x, y, symbol);

                    // Every symbol gets one history entry per final grid, which RollbackNode later
                    // removes.
                    symbol.PositionHistory.Add(new Point(x, y));

                    if (symbol.IsTransformed)
                    {
                        //if the symbol is the only of its kind, you might not have direct neighbors from it's previous location. This will force it to check for new direct neigbors in the
                        //buff mediator
                        finalGrid.DirtyNeighbors(new Point(symbol.X, symbol.Y), symbol.CurrentSymbolConfig);
                    }
                }
            }

            return finalGrid;
        }

        private List<Symbol> GetAllOperationResultSymbols()
        {
            List<Symbol> operationSymbols = new List<Symbol>();
            foreach (var gridOperationResult in this.SelectedOperationsResults)
            {
                // Points shared by several results appear once per result, so each counts again
                // when new symbols are added.
                operationSymbols.AddRange(gridOperationResult.GridPoints.ToPoints().Select(p => this.Grid.GetSymbolAt(p.X, p.Y)));
            }
            return operationSymbols;
        }

        /// <summary>
        /// Removes the latest position history entry of every symbol on the grid and notifies the payout scalar of the rolled back operations and node
        /// </summary>
        /// <param name="payoutScalar">The payout scalar to notify</param>
        public void RollbackNode(IPayoutScalar payoutScalar)
        {
            // Removes the newest history entry of each symbol now in the grid, undoing the entry
            // added by CreateFinalGrid.
            for (int x = 0; x < this.Grid.Width; x++)
            {
                for (int y = 0; y < this.Grid.Height; y++)
                {
                    Symbol symbol = this.Grid.GetSymbolAt(x, y);
                    symbol.PositionHistory.RemoveAt(symbol.PositionHistory.Count - 1);
                }
            }

            // Stack enumeration runs newest first, so operations are rolled back in the reverse of
            // the order they were added.
            foreach (var selectedOperationResult in SelectedOperations)
            {
                payoutScalar.NotifyOperationRollback(selectedOperationResult.Operation);
            }
            payoutScalar.NotifyNodeRollback(this);
        }

        public override string ToString()
        {
            string rtn = "";
            foreach (var result in SelectedOperationsResults)
            {
                rtn = string.Format("{0} {1}", rtn, result.ToString());
            }

            return rtn;
        }

        public void ResumeFromMachineState(MachineState state)
        {
            this.Grid.Buffs = state.Buffs.Clone();
        }
        /// <summary>
        /// returns true if any symbol has exactly symbolCount distinct junkable dirty symbols
        /// </summary>
        internal bool HasUnjunkableSymbol(int symbolCount)
        {
            foreach (var column in SymbolColumns)
            {
                foreach (var item in column)
                {
                    if (item.DirtySymbols.Where(s => s.IsJunkable).Distinct().Count() == symbolCount)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
