/*
 * Holds the symbol config that one matched symbol is transformed into.
 */
using Engine;

namespace Collapsing
{
	public class TransformConfig : GridOperationConfig
	{
		SymbolConfig transformInto;
		public SymbolConfig TransformInto
		{
			get
			{
				return transformInto;
			}
		}
	}
}
