/*
 * Describes one kind of symbol: its name, whether it is wild, special or junkable, and an optional
 * pattern type. Matches compares two configs by name and lets a wild on either side match
 * anything. GetPattern resolves the pattern type through the shared GridPattern.Patterns table.
 */
using System;

namespace Collapsing
{
public class SymbolConfig
    {

        private string name;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private bool wild;

        public bool Wild
        {
            get { return this.wild; }
            set { this.wild = value; }
        }

        private int multiplier;

        public int Multiplier { set { this.multiplier = value; } }
        private bool isSpecial;

        public bool IsSpecial
        {
            get { return this.isSpecial; }
            set { this.isSpecial = value; }
        }

        private bool isJunkable;

        public bool IsJunkable
        {
            get { return this.isJunkable; }
            set { this.isJunkable = value; }
        }

        private string patternType;

        public string PatternType
        {
            get { return this.patternType; }
        }

        /// <summary>
        /// True when the names are equal or either side is wild, so "A" matches "A" and any wild,
        /// and a wild matches every config.
        /// </summary>
        public virtual bool Matches(SymbolConfig other)
        {

            //if wild
            return (other.Name == this.Name || other.Wild) || this.Wild;
        }

        /// <summary>
        /// Returns null when no pattern type is set, and throws when a type is set but missing from
        /// GridPattern.Patterns.
        /// </summary>
        public GridPattern GetPattern()
        {
            if (!String.IsNullOrEmpty(PatternType))
            {
                if (!GridPattern.Patterns.ContainsKey(PatternType))
                {
                    throw new Exception("Attempting to use grid pattern that is not defined");
                }

                return GridPattern.Patterns[PatternType];
            }
            return null;
        }


    }
}
