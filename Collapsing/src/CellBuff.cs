/*
 * A CellBuff pairs a buff config with the cell it sits on and its own remaining spin count, which
 * starts from the config's count. BuffConfig holds the name, duration and stacking rule that
 * BuffMediator reads.
 */
using Engine;

namespace Collapsing
{
    public class CellBuff
    {
        public int X;
        public int Y;
        public BuffConfig Config;

        private int _spinsUntilExpire;
        public int SpinsUntilExpire { get => _spinsUntilExpire; set => _spinsUntilExpire = value; }

        public CellBuff(BuffConfig buff, int x, int y)
        {
            Config = buff;
            X = x;
            Y = y;
            SpinsUntilExpire = buff.SpinsUntilExpire;
        }

        /// <summary>
        /// Lets a CellBuff be passed where a Point is expected, keeping only its coordinates.
        /// </summary>
        public static implicit operator Point(CellBuff buffedPoint)
        {
            return new Point(buffedPoint.X, buffedPoint.Y);
        }

        /// <summary>
        /// Matches on position and config name and ignores the remaining spins. BuffMediator
        /// instead matches on config type.
        /// </summary>
        public bool AreEquivalent(CellBuff other)
        {
            return this.X == other.X && this.Y == other.Y && other.Config.Name == this.Config.Name;
        }
    }
    public abstract class BuffConfig
    {
        public enum StackBehavior { Stack, Replace, DenyDuplicate }
        private string _name;
        private int _spinsUntilExpire;
        private StackBehavior _behavior;
        public string Name { get { return _name; } }
        public int SpinsUntilExpire { get { return _spinsUntilExpire; } }

        public StackBehavior Behavior { get { return _behavior; } }
    }

    /// <summary>
    /// The plain buff kind that a CellBuffOperationConfig applies.
    /// </summary>
    public class CellBuffConfig : BuffConfig
    {
    }
}
