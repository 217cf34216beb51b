using System.Linq;

namespace Facebook.Unity
{
    /// <summary>
    /// Specialized result type that is returned from share calls, including calls to the share dialog
    /// and calls to the graph api to publish a story.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the id of the posted story, <c>null</c> if otherwise.
        /// </summary>
        string PostId { get; }
    }
}
