using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    /// <summary>
    /// Specialized result type that is returned from graph requests to the Facebook SDK.
    /// This result can be examined for any JSON list, including an image or text.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets the list of results that came back.  Call cast to the appropriate type.
        /// </summary>
        IList<object> ResultList { get; }

        /// <summary>
        /// Gets the <see cref="UnityEngine.Texture2D" /> if in fact the Graph API returned an image.  Otherwise <c>null</c>.
        /// </summary>
        UnityEngine.Texture2D Texture { get; }
    }
}
