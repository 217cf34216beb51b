/*
 * A grid operation config with a read-only symbol-to-match value.
 */
using Engine;

namespace Collapsing
{
	public class MatchWithTransformConfig : GridOperationConfig
	{
		string symbolToMatch;
		public string SymbolToMatch
		{
			get
			{
				return symbolToMatch;
			}
		}
	}
}
