/*
 * Holds an ordered list of pay tiers, each with a match threshold (Matches), a Score or
 * Multiplier, a per-symbol Count threshold, the symbol names it applies to, and resource grants.
 * Lookups walk the tiers for the first one whose threshold is above the given value and then use
 * the tier just before it, so the tiers are expected in ascending threshold order.
 * GetScoreForMatches and GetPercentThroughConfig work from Matches, while the multiplier and grant
 * lookups use Count and only consider tiers naming the symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    public class PayPerSymbolConfig
    {
        /// <summary>
        /// A single tier; only Count has a public setter, and the other values are read-only here.
        /// </summary>
        public class PayConfig
        {
            private double score;

            public double Score
            {
                get { return this.score; }
            }

            private int matches;

            public int Matches
            {
                get { return this.matches; }
            }

            private double multiplier;

            public double Multiplier
            {
                get { return this.multiplier; }
            }

            private int count;

            public int Count
            {
                get { return this.count; }
                set { this.count = value; }
            }

            public List<ResourceModifier> ResourceGrants
            {
                get { return this.resourceGrants; }
            }

            private List<ResourceModifier> resourceGrants;

            private List<string> symbols;

            public List<string> Symbols
            {
                get { return this.symbols; }
            }


        }

        private PayConfig[] payHierarchy;

        public PayConfig[] PayHierarchy
        {
            get { return this.payHierarchy; }
        }

        /// <summary>
        /// Returns the value of the last tier whose threshold is at or below the match count, and
        /// the first tier when the count is below every threshold. With thresholds 3, 5, 8: 4 stops
        /// at tier 1 and pays tier 0, 2 pays tier 0, 9 passes them all and pays tier 2.
        /// </summary>
        public double GetScoreForMatches(int matches)
        {
		
            for (int i = 0; i < PayHierarchy.Length; i++)
            {
			
                if (PayHierarchy[i].Matches > matches)
                {
                    // Below the lowest threshold there is no earlier tier, so the first tier is
                    // used instead.
                    if (i == 0)
                    {
                        if (PayHierarchy[i].Score > 0)
                        {
						
                            return PayHierarchy[i].Score;
                        }
					
                        return PayHierarchy[i].Multiplier;

                    }
				
                    // A positive Score takes priority; a Score of zero or less falls back to the
                    // tier's Multiplier.
                    if (PayHierarchy[i - 1].Score > 0)
                    {
					
                        return PayHierarchy[i - 1].Score;
                    }
				
                    return PayHierarchy[i - 1].Multiplier;
				
                }


            }
		
            // Past every threshold the top tier pays, by the same Score-else-Multiplier rule. An
            // empty hierarchy throws here.
            if (PayHierarchy[PayHierarchy.Length - 1].Score > 0)
            {
                return PayHierarchy[PayHierarchy.Length - 1].Score;
            }
            return PayHierarchy[PayHierarchy.Length - 1].Multiplier;
        }

        /// <summary>
        /// Gives progress toward the next threshold. With thresholds 3, 5, 8: state 4 finds tier 1
        /// and returns 4 / 5 = 0.8; state 6 finds tier 2 and returns (6 - 5) / (8 - 5), about 0.33;
        /// state 10 finds none, uses the last tier and returns (10 - 5) / 3 capped at 1.
        /// </summary>
        public float GetPercentThroughConfig(int state)
        {
            var maxConfig = this.PayHierarchy.Length - 1;
            for (int i = 0; i < this.PayHierarchy.Length; i++)
            {
                if (state < this.PayHierarchy[i].Matches)
                {
                    maxConfig = i;
                    break;
                }
            }

            // For the first two tiers progress is measured from zero rather than from the previous
            // threshold.
            if (maxConfig == 0 || maxConfig == 1)
            {
                return (float)state / this.PayHierarchy[maxConfig].Matches;
            }
            else
            {
                int minConfig = maxConfig - 1;
                int diff = this.PayHierarchy[maxConfig].Matches - this.PayHierarchy[minConfig].Matches;
                float percentThrough = 0;
                // Equal thresholds give a zero difference; the guard leaves progress at 0 instead
                // of dividing by zero.
                if (diff > 0)
                {
                    percentThrough = (float)(state - this.PayHierarchy[minConfig].Matches) / diff;
                }

                return System.Math.Min(percentThrough, 1f);
            }
        }

        /// <summary>
        /// Same tier walk as GetScoreForMatches, keyed on Count and restricted to tiers listing the
        /// symbol's name; past every threshold the top tier applies if it lists the symbol. A null
        /// symbol or no match gives the neutral 1.
        /// </summary>
        public double GetMultiplierForSymbolsAffected(int symbolsMatched, SymbolConfig symbol)
        {
            if (symbol == null)
            {
                return 1;
            }

            for (int i = 0; i < this.PayHierarchy.Length; i++)
            {
                // Tiers that do not list the symbol are skipped, but the fallback at i - 1 is the
                // tier just before in array order, whether or not that tier lists the symbol.
                if (this.PayHierarchy[i].Count > symbolsMatched && this.PayHierarchy[i].Symbols.Where(s => s == symbol.Name).Count() != 0)
                {
                    if (i == 0)
                    {
                        return this.PayHierarchy[i].Multiplier;
                    }
				
                    return this.PayHierarchy[i - 1].Multiplier;
                }
            }

            if (this.PayHierarchy[this.PayHierarchy.Length - 1].Symbols.Where(s => s == symbol.Name).Count() != 0)
            {
                return this.PayHierarchy[this.PayHierarchy.Length - 1].Multiplier;
            }
            return 1;
        }

        /// <summary>
        /// Same walk as GetMultiplierForSymbolsAffected, returning the tier's own grant list rather
        /// than a copy, or a new empty list when no tier applies.
        /// </summary>
        public List<ResourceModifier> GetGrantsForSymbolsAffected(int symbolsMatched, SymbolConfig symbol)
        {
		
            List<string> filtered;
            for (int i = 0; i < this.PayHierarchy.Length; i++)
            {
                filtered = this.PayHierarchy[i].Symbols.Where(s => s == symbol.Name).ToList();
                if (this.PayHierarchy[i].Count > symbolsMatched && filtered.Count() != 0)
                {
                    if (i == 0)
                    {
                        return this.PayHierarchy[i].ResourceGrants;
                    }
				
                    return this.PayHierarchy[i - 1].ResourceGrants;

                }
            }

            if (this.PayHierarchy[this.PayHierarchy.Length - 1].Symbols.Where(s => s == symbol.Name).Count() != 0)
            {
                return this.PayHierarchy[this.PayHierarchy.Length - 1].ResourceGrants;
            }
            else
            {
                return new List<ResourceModifier>();
            }
        }
    }
}
