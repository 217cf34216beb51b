using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Result of opening an App Link.
    /// Defined properties may be null, depending on the circumstances of the result.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the App Link url that was used to open the app, or null if there wasn't one.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Gets the url to a web target that should be displayed in the Facebook in-app browser.
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// Gets the referral data.
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// Gets custom properties you may have appended with <see cref="Facebook.Unity.FB.AppLinks.SetTargetUrl" />.
        /// </summary>
        IDictionary<string, object> Extras { get; }
    }
}
