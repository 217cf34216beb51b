namespace Engine
{
    /// <summary>
    /// A rule checked against some state; what the result holds is up to the rule.
    /// </summary>
    public interface ICondition<T>
    {
        IConditionResult IsMet(T state);
    }

    public interface IConditionResult
    {
    }
}
