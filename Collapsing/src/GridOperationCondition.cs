/*
 * Base for conditions checked against a history of grid operation nodes; IsMet hands the history
 * to the subclass's MeetsCriteria and returns its result unchanged.
 */
using Engine;
using System.Collections.Generic;

namespace Collapsing
{
    public abstract class GridOperationCondition : ICondition<List<GridOperationNode>>
    {
        protected abstract IConditionResult MeetsCriteria(List<GridOperationNode> history);

        public IConditionResult IsMet(List<GridOperationNode> history)
        {
            return MeetsCriteria(history);
        }


    }
}
