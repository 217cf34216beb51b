/*
 * Keeps the list of buffs placed on grid cells and changes it by each buff config's stacking rule.
 * TryApply creates one CellBuff per point and then stacks it, replaces the same-kind buffs at that
 * cell, or skips it, reporting the additions and removals in a BuffAttemptResult. UpdateAndExpire
 * counts timed buffs down by one per call and drops those that reach zero. Clone returns a
 * mediator with its own buff copies.
 */
using Engine;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    public class BuffMediator
    {
        private List<CellBuff> _buffs;

        private List<CellBuff> Buffs { get => _buffs; set => _buffs = value; }

        public BuffMediator()
        {
            Buffs = new List<CellBuff>();
        }
        public BuffMediator Clone()
        {
            BuffMediator mediator = new BuffMediator();
            // Copies each buff, so ticking the clone's buffs leaves the original's counts alone.
            mediator.Buffs = Buffs.Select(b => new CellBuff(b.Config, b.X, b.Y) { SpinsUntilExpire = b.SpinsUntilExpire }).ToList();
            return mediator;
        }
        /// <summary>
        /// A "same kind" buff is one whose config has the same runtime type at the same cell, not
        /// the same name, so two configs of one class displace each other. Points are handled in
        /// order. If a point is repeated, Stack adds two buffs there and DenyDuplicate adds only
        /// the first. Replace adds the first buff and then removes it, so that buff shows up in
        /// both AddedBuffs and RemovedBuffs.
        /// </summary>
        public BuffAttemptResult TryApply(BuffConfig buffConfig, IEnumerable<Point> points)
        {
            BuffAttemptResult result = new BuffAttemptResult();
            CellBuff newBuff = null;
            foreach (Point point in points)
            {
                newBuff = new CellBuff(buffConfig, point.X, point.Y);
                switch (buffConfig.Behavior)
                {
                    case BuffConfig.StackBehavior.Stack:
                        Buffs.Add(newBuff);
                        result.AddedBuffs.Add(newBuff);
                        break;
                    case BuffConfig.StackBehavior.Replace:
                        // ToList materializes the matches first, because removing from Buffs while
                        // the lazy Where still enumerates it would throw.
                        List<CellBuff> removed = GetBuffs(buffConfig.GetType()).Where(b => b.X == point.X && b.Y == point.Y).ToList();
                        if (removed.Count > 0)
                        {
                            foreach (CellBuff cb in removed)
                            {
                                Buffs.Remove(cb);
                                result.RemovedBuffs.Add(cb);
                            }
                        }
                        Buffs.Add(newBuff);
                        result.AddedBuffs.Add(newBuff);
                        break;
                    case BuffConfig.StackBehavior.DenyDuplicate:
                        List<CellBuff> buffsToCheck = GetBuffs(buffConfig.GetType()).Where(b => b.X == point.X && b.Y == point.Y).ToList();
                        if (buffsToCheck.Count == 0)
                        {
                            Buffs.Add(newBuff);
                            result.AddedBuffs.Add(newBuff);
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a lazy query, so it reflects Buffs at the moment it is enumerated.
        /// </summary>
        private IEnumerable<CellBuff> GetBuffs(System.Type type)
        {
            return Buffs.Where(buff => buff.Config.GetType() == type);
        }

        /// <summary>
        /// The loop walks backwards so that RemoveAt does not shift entries not yet visited. A buff
        /// starting at 2 is returned on the second call. Buffs at 0 or below are never counted down
        /// and never expire.
        /// </summary>
        internal List<CellBuff> UpdateAndExpire()
        {
            List<CellBuff> expiredBuffs = new List<CellBuff>();
            for (int i = Buffs.Count - 1; i >= 0; i--)
            {
                CellBuff buff = Buffs[i];
                if (buff.SpinsUntilExpire > 0)
                {
                    buff.SpinsUntilExpire -= 1;
                    if (buff.SpinsUntilExpire == 0)
                    {
                        expiredBuffs.Add(buff);
                        Buffs.RemoveAt(i);
                    }
                }
            }

            return expiredBuffs;
        }
    }

    /// <summary>
    /// Both lists start empty, so callers can read them even when nothing was added or removed.
    /// </summary>
    public class BuffAttemptResult
    {
        private List<CellBuff> _removedBuffs;
        private List<CellBuff> _addedBuffs;

        public List<CellBuff> RemovedBuffs { get => _removedBuffs; set => _removedBuffs = value; }
        public List<CellBuff> AddedBuffs { get => _addedBuffs; set => _addedBuffs = value; }

        public BuffAttemptResult()
        {
            RemovedBuffs = new List<CellBuff>();
            AddedBuffs = new List<CellBuff>();
        }
    }
}
