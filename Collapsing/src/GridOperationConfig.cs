/*
 * Read-only settings for grid operations, taken over by the AbstractGridOperation constructor.
 * CellBuffOperationConfig adds the pattern, buff and symbol name that CellBuffGridOperation uses.
 * CellBuffGridOperationResult extends the result with the source cell and the buffs added and
 * removed. Apart from Pattern, no property here has a setter.
 */
using System.Collections.Generic;

namespace Collapsing
{
    public class GridOperationConfig
    {
        private string _name;
        private int _weight;
        private int _length;
        private string _betResource;
        private string _specialSymbol;
        private int _cascadeLength;
        private List<ResourceModifier> _resourceGrant;
        private List<GridOperationCondition> _conditions;
        private int _minSymbols;
        private int _maxSymbols;
        public string Name { get { return _name; } }
        public int Weight { get { return _weight; } }
        public int Length { get { return _length; } }
        public string BetResource { get { return _betResource; } }
        public string SpecialSymbol { get { return _specialSymbol; } }
        public int CascadeLength { get { return _cascadeLength; } }
        public List<ResourceModifier> ResourceGrant { get { return _resourceGrant; } }
        public List<GridOperationCondition> Conditions { get { return _conditions; } }
        public int MinSymbols { get => _minSymbols; }
        public int MaxSymbols { get => _maxSymbols; }

    }

    public class CellBuffOperationConfig : GridOperationConfig
    {
        private GridPattern _pattern;
        private BuffConfig _buffToApply;
        private string _symbolName;
        public GridPattern Pattern { get => _pattern; set => _pattern = value; }
        public BuffConfig BuffToApply { get => _buffToApply; }
        /// <summary>
        /// CellBuffGridOperation matches this case-insensitively against WeightedSymbols names and
        /// throws if it is absent.
        /// </summary>
        public string SymbolName { get => _symbolName; }
    }
    public class CellBuffGridOperationResult : GridOperationResult
    {
        private GridCell _sourceCell;
        private List<CellBuff> _buffedCells;
        private List<CellBuff> _removedBuffs;

        public GridCell SourceCell { get => _sourceCell; set => _sourceCell = value; }
        /// <summary>
        /// Holds only the buffs actually added, so under DenyDuplicate it can be shorter than the
        /// pattern's cell list.
        /// </summary>
        public List<CellBuff> BuffedCells { get => _buffedCells; set => _buffedCells = value; }
        public List<CellBuff> RemovedBuffs { get => _removedBuffs; set => _removedBuffs = value; }
    }
}
