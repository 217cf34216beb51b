/*
 * Extends IResult with a string CallbackId exposed by internal results.
 */
namespace Facebook.Unity
{
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }
}
