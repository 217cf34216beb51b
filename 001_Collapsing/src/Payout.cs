namespace Collapsing
{
    public class Payout
    {
        public double MinMultiplier { get; set; }
        public double MaxMultiplier { get; set; }

        /// <summary>
        /// With only a getter and no constructor, Weight is always 0.
        /// </summary>
        public int Weight { get; }

        public override string ToString()
        {
            return $"{MinMultiplier} to {MaxMultiplier}";
        }
    }
}
