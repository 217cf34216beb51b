/*
 * Models one grid cell of a collapsing reel. Each cell keeps its symbol config, a transform
 * history that takes priority over the base config, and a list of neighbor cells tagged with a
 * time. It also keeps a "dirty" list of configs that must not be placed in the cell. Junk filling
 * draws a weighted random non-wild junkable symbol that is not dirty, then spreads dirty marks to
 * nearby cells. Clone copies the neighbor links as they are, and UpdateReferences then points them
 * at the replacement cells.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Engine;

namespace Collapsing {

	public class Symbol
	{
		private bool junkable;
		private bool safeJunk;
		private bool junk;

		public int X { get; set; }
		public int Y { get; set; }
		public bool CanHaveSymbol { get; set; }
		/// <summary>
		/// Configs that are blocked for this cell; duplicates are allowed and build up because
		/// entries are added without any check.
		/// </summary>
		public List<SymbolConfig> DirtySymbols;
		public bool MarkedForJunk { get; set; }
		public bool MatchingCell { get; set; }
		public bool NeedsJunking { set { junkable = value; } }
		public bool IsSafeJunk { set { safeJunk = value; } }
		public SymbolConfig Config { get; set; }
		public List<SymbolConfig> TransformHistory { get; set; }
		public bool HasBeenVisited { get; set; }
		public bool EligableForJunkWild { get; set; }
		public bool IsJunk { set { junk = value; } }
		public bool CanStartNewOperation { get; set; }
		public List<Point> PositionHistory { get; set; }
		public List<NeighborAtTime> Neighbors { get; private set; }
		private BuffMediator Buffs { set; get; }


		public Symbol(int x, int y, bool canHaveSymbol=true)
		{
			this.X = x;
			this.Y = y;
			IsJunk = false;
			MarkedForJunk = false;
			CanHaveSymbol = canHaveSymbol;
			DirtySymbols = new List<SymbolConfig> ();
			HasBeenVisited = false;
			CanStartNewOperation = true;
			MatchingCell = false;
			PositionHistory = new List<Point> ();
			PositionHistory.Add (new Point (x, y));
			Neighbors = new List<NeighborAtTime> ();
			Buffs = new BuffMediator();
			EligableForJunkWild = true;
			TransformHistory = new List<SymbolConfig> ();
		}


		/// <summary>
		/// Returns the last transform if there is one, otherwise the base Config; for example, with
		/// Config A and history [B, C] it returns C.
		/// </summary>
		public SymbolConfig CurrentSymbolConfig { 
			get {
				if (TransformHistory == null || TransformHistory.Count == 0) {
					return Config;
				}
				return TransformHistory [TransformHistory.Count - 1];
			} 
		}

		/// <summary>
		/// Compares this cell's current config against the other cell's base Config, not the other
		/// cell's transformed one.
		/// </summary>
		public bool Matches(Symbol symbol){
			return CurrentSymbolConfig.Matches (symbol.Config);
		}

		/// <summary>
		/// Groups neighbors by time and current config, and adds a config only when two or more
		/// neighbors show it at the same time. For example, two Red neighbors at time 2 add Red,
		/// but one Red at time 1 and one at time 2 add nothing; null configs are skipped.
		/// </summary>
		public void DeriveDirtySymbolsFromNeighbors(){
			var dirty =
				from n1 in Neighbors
				group n1.Cell.CurrentSymbolConfig by new {
					Time = n1.Time,
					Config = n1.Cell.CurrentSymbolConfig
				} into gp
				select gp;
		
			foreach(var x in dirty){
				if(x.Key.Config != null && x.Count() > 1){
					DirtySymbols.Add (x.Key.Config);
				}
			}
		}

		/// <summary>
		/// Refreshes the dirty list first, so the candidates exclude any pair that already exists
		/// around the cell. It returns false and leaves the cell unchanged when no weighted
		/// candidate is left.
		/// </summary>
		public bool TryJunk(List<WeightedSymbolConfig> allSymbols, LCG rand){
			DeriveDirtySymbolsFromNeighbors ();
			List<WeightedSymbolConfig> junkableSymbols = 
				allSymbols.Where(s => !s.Wild && s.IsJunkable && !DirtySymbols.Contains(s)).ToList();
			var symbolTable = new WeightedTable<WeightedSymbolConfig>(o => o.Weight, junkableSymbols);
			WeightedSymbolConfig symToJunk = null;
			while(symbolTable.Sum > 0 && symToJunk == null) {
				// Rolls into the table's remaining total weight; removing each drawn entry stops
				// it from being drawn again and makes Sum fall, so the loop ends.
				int rollResult = rand.NextInt() % symbolTable.Sum;
				WeightedSymbolConfig possibleSym = symbolTable.Select(rollResult);
				symbolTable.Remove(possibleSym);
				if(!DirtySymbols.Contains(possibleSym)) {
					symToJunk = possibleSym;
					break;
				}
			}
		
			if(symToJunk == null) {
				return false;
			}
			JunkSymbol(symToJunk);
			UpdateNeighborDirtyListsOnJunking();
			return true;
		}

		/// <summary>
		/// Sets only the base Config, so a cell with transform history still reports its last
		/// transform as CurrentSymbolConfig.
		/// </summary>
		public void JunkSymbol(SymbolConfig config) {
			Config = config;
			IsJunk = true;
		}

		/// <summary>
		/// Does nothing on a cell with no Config. Otherwise it adds the current Config to the dirty
		/// list so the next TryJunk cannot pick it again, but Config itself stays set.
		/// </summary>
		public void RevertJunk() {
			if(Config != null) {
				IsSafeJunk = false;
				DirtySymbols.Add (Config);
				NeedsJunking = true;
				IsJunk = true;
			}
		}


		/// <summary>
		/// Transform history is ignored here; only the junk mark, the mask flag and the base Config
		/// count.
		/// </summary>
		public bool isEmpty(){
			return !MarkedForJunk && CanHaveSymbol && Config == null;
		}

		public bool IsAvailable(SymbolConfig symbol){
			return !MarkedForJunk && CanHaveSymbol && Config==null && !IsDirty(symbol);
		}

		public bool IsDirty(SymbolConfig symbol){
			foreach(SymbolConfig s in DirtySymbols){
				// A wild entry in the dirty list makes every query count as dirty, including a
				// null one.
				if( (s != null && symbol != null && s.Name == symbol.Name) || (s != null && s.Wild)){
					return true;
				}
			}
			return false;
		}

		public bool IsTransformed{
			get{
				return TransformHistory.Count > 0;
			}
		}

		public void MarkDirty (SymbolConfig symbolConfig)
		{
			DirtySymbols.Add (symbolConfig);
		}

		/// <summary>
		/// Throws for any cell that is not empty, which includes masked-out cells and cells already
		/// marked.
		/// </summary>
		public void MarkForJunk(){
			if(isEmpty()){
				MarkedForJunk = true;
			}else{
				throw new Exception("Attempting to mark a populated cell for junk");
			}
		}

		public override string ToString (){
			return string.Format ("({0},{1}:{2}:{3}:{4}:{5})", X, Y, Config==null?"null":Config.Name.Substring(0, 1),
				CanStartNewOperation?"S":"N", MatchingCell?"M":"J", DirtySymbols.Count);
		}

		/// <summary>
		/// Neighbor entries still point at the original cells until UpdateReferences runs. The junk
		/// flags and HasBeenVisited are not copied, so the clone keeps its constructor defaults for
		/// them.
		/// </summary>
		public Symbol Clone(){
			Symbol clone = new Symbol(this.X, this.Y, this.CanHaveSymbol);
			clone.PositionHistory = this.PositionHistory.ToList<Point>();
			clone.Neighbors = this.Neighbors.ToList<NeighborAtTime>();
			clone.EligableForJunkWild = this.EligableForJunkWild;
			clone.Config = this.Config;
			clone.DirtySymbols = new List<SymbolConfig> ();
			foreach(SymbolConfig s in this.DirtySymbols)
				clone.DirtySymbols.Add(s);
			clone.MarkedForJunk = this.MarkedForJunk;
			clone.CanStartNewOperation = this.CanStartNewOperation;
			clone.MatchingCell = this.MatchingCell;
			clone.TransformHistory = new List<SymbolConfig>( this.TransformHistory );
			return clone;
		}

		public void AddNeighborInTime(Symbol cell, int time){
			Neighbors.Add(new NeighborAtTime(cell, time));
		}

		/// <summary>
		/// Throws KeyNotFoundException if any neighbor cell is missing from the map.
		/// </summary>
		internal void UpdateReferences(Dictionary<Symbol, Symbol> ReplacementMap)
		{
			var nbrList = new List<NeighborAtTime>();
			foreach(var n in Neighbors){
				nbrList.Add(new NeighborAtTime(ReplacementMap[n.Cell], n.Time));
			}
			Neighbors = nbrList;
}

		/// <summary>
		/// For each neighbor that matches this cell's new symbol, every other cell seen at that
		/// same time gets both configs added as dirty and loses junk-wild eligibility. Those cells
		/// are this cell's other neighbors and the neighbor's neighbors, excluding this cell.
		/// </summary>
		internal void UpdateNeighborDirtyListsOnJunking(){
			List<NeighborAtTime> sameTimeNeighboringSymbolCells;
			foreach(NeighborAtTime neighbor in Neighbors) {
				if(neighbor.Cell.CurrentSymbolConfig != null 
						&& neighbor.Cell.CurrentSymbolConfig.Matches(this.CurrentSymbolConfig)) {
					sameTimeNeighboringSymbolCells =
						Neighbors.Where(n => n.Time == neighbor.Time && !ReferenceEquals(n, neighbor)).ToList();
					sameTimeNeighboringSymbolCells.AddRange(
						neighbor.Cell.Neighbors.Where(n => n.Time == neighbor.Time
							&& !ReferenceEquals(n.Cell, this)));
					sameTimeNeighboringSymbolCells.ForEach(n => {
						n.Cell.DirtySymbols.Add(this.CurrentSymbolConfig);
						n.Cell.DirtySymbols.Add(neighbor.Cell.CurrentSymbolConfig);
						n.Cell.EligableForJunkWild = false;
					});
				}
			}
		}

		/// <summary>
		/// Ignores time and adds this cell's current config, even a null one, to every neighbor.
		/// </summary>
		internal void UpdateNeighborDirtyLists(){
			Neighbors.ForEach(n => {
				n.Cell.DirtySymbols.Add(this.CurrentSymbolConfig);
			});
		}
	}
}
