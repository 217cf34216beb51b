namespace Engine
{
    /// <summary>
    /// Linear congruential generator: the same seed always gives the same sequence.
    /// </summary>
    public class LCG
    {
        private ulong state;

        public LCG(uint seed)
        {
            state = seed;
        }

        /// <summary>
        /// The top 31 bits of the next state, so the result is never negative.
        /// </summary>
        public int NextInt()
        {
            state = state * 6364136223846793005UL + 1442695040888963407UL;
            return (int)(state >> 33);
        }

        /// <summary>
        /// A value from 0 to maxValue - 1.
        /// </summary>
        public int Next(int maxValue)
        {
            return NextInt() % maxValue;
        }
    }
}
