namespace Collapsing
{
    /// <summary>
    /// A symbol kind with the weight it is drawn by.
    /// </summary>
    public class WeightedSymbolConfig : SymbolConfig
    {
        private int weight;

        public int Weight
        {
            get { return this.weight; }
            set { this.weight = value; }
        }
    }
}
