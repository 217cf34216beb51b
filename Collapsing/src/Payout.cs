namespace Collapsing
{
    public class Payout
    {
        public double MinMultiplier { get; set; }
        public double MaxMultiplier { get; set; }

        /// <summary>
        /// The band's draw weight, filled by the config loader.
        /// </summary>
        public int Weight { get; }

        public override string ToString()
        {
            return $"{MinMultiplier} to {MaxMultiplier}";
        }
    }
}
