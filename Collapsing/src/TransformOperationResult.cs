/*
 * An operation result that also carries the grid point that was transformed and the symbol config
 * it became.
 */
using Engine;

namespace Collapsing
{
	public class TransformOperationResult : GridOperationResult
	{
		private Point	transformPosition;
		private SymbolConfig	symbolConfig;

		public Point TransformPosition { get { return transformPosition; } set { transformPosition = value; } }

		public SymbolConfig SymbolConfig { get { return symbolConfig; } set { symbolConfig = value; } }
	}
}
