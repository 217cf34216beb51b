/*
 * Holds counters and per-key tallies gathered while running spins: attempts and selections per
 * grid operation, symbol config and payout, payout returns and time to generate per payout, node
 * depth counts and operations per spin.
 */
using System.Collections.Generic;
using Engine;

namespace Collapsing
{

	public class DataAccumulator
	{
		public int SpinsAttempted { get; set; }
		public int NodesExplored { get; set; }
		public int JunkerAttempts { get; set; }

		public Dictionary<IGridOperation, int> GridOperationsAttempted { get; set; }

		public Dictionary<IGridOperation, int> GridOperationsSelected { get; set; }

		/// <summary>
		/// This tally and its Selected twin can be set from outside but read only inside this
		/// class, as can TotalOperationPerSpinCount.
		/// </summary>
		public Dictionary<SymbolConfig, int> SymbolConfigsAttempted { set; private get; }

		public Dictionary<SymbolConfig, int> SymbolConfigsSelected { set; private get; }
		
		public Dictionary<Payout, int> PayoutAttempted { get; set; }

		public Dictionary<Payout, int> PayoutSelected { get; set; }

		public Dictionary<Payout, double> PayoutReturns { get; set; }

		public Dictionary<Payout, double> PayoutTimeToGenerate { get; set; }

		public Dictionary<int, int> NodeDepthCount { get; set; }

		public Dictionary<int, int> TotalOperationPerSpinCount { set; private get; }
		
		/// <summary>
		/// Every counter starts at zero and every tally starts empty, so keys can be counted at
		/// once; DictionaryEx.Increment adds any key that is missing.
		/// </summary>
		public DataAccumulator()
		{
			SpinsAttempted = 0;
			NodesExplored = 0;
			JunkerAttempts = 0;
			GridOperationsAttempted = new Dictionary<IGridOperation, int>();
			GridOperationsSelected = new Dictionary<IGridOperation, int>();
			SymbolConfigsAttempted = new Dictionary<SymbolConfig, int>();
			SymbolConfigsSelected = new Dictionary<SymbolConfig, int>();
			PayoutAttempted = new Dictionary<Payout, int>();
			PayoutSelected = new Dictionary<Payout, int>();
			PayoutReturns = new Dictionary<Payout, double>();
			PayoutTimeToGenerate = new Dictionary<Payout, double>();
			NodeDepthCount = new Dictionary<int, int>();
			TotalOperationPerSpinCount = new Dictionary<int, int>();
		}
	}
}
