/*
 * Holds the settings for one collapsing reel: grid size and mask, payouts, grid operations,
 * weighted symbols, a random seed, and two class names given as strings. Every field is private
 * and has only a getter, so no code in this type can change a value after loading. The lists and
 * the mask are returned by reference, so callers who change their contents change the shared
 * configuration.
 */
using System.Collections.Generic;

namespace Collapsing {
	/// <summary>
	/// Read-only reel settings, filled from JSON by CollapsingReel.Load.
	/// </summary>
	public class CollapsingReelConfig	{
		public string Name{ get { return name; } }
		private string name;
		public string BetResourceName{ get { return betResourceName; } }
		private string betResourceName;
		public int GridWidth{ get { return gridWidth; } }
		private int gridWidth;
		public int GridHeight{ get { return gridHeight; } }
		private int gridHeight;
		/// <summary>
		/// A two-dimensional flag array that sits alongside GridWidth and GridHeight; its index
		/// order is not shown here.
		/// </summary>
		public bool[,] GridMask { get { return gridMask; } }
		private bool[,] gridMask;
		public List<Payout> Payouts { get { return payouts; } }
		private List<Payout> payouts;
		public List<GridOperationConfig> GridOperations { get { return gridOperations; } }
		private List<GridOperationConfig> gridOperations;
		public List<WeightedSymbolConfig> WeightedSymbols { get { return weightedSymbols; } }
		private List<WeightedSymbolConfig> weightedSymbols;
		public uint Seed { get { return seed; } }
		private uint seed;
		public string OperationLimiterClass { get { return operationLimiterClass; } }
		private string operationLimiterClass;
		public string PayoutScalarClass { get { return payoutScalarClass; } }
		private string payoutScalarClass;
	}
}
