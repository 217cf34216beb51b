using Engine;
using Engine.Schema.MathMod.Collect;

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
