using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Represents the result of a call to the Facebook SDK.
    /// </summary>
    /// <remarks>
    /// <para>
    /// When used asynchronously, all methods will take a callback that accepts an instance of a class that
    /// implements <see cref="Facebook.Unity.IResult"/>.
    /// </para>
    /// <para>
    /// Depending on the type of call being made, one or more values may passed to the callback.
    /// The following are properties that may be checked:
    /// </para>
    /// <list type="bullet">
    /// <item>
    /// <description><see cref="Facebook.Unity.IResult.Error"/> - a non empty string indicates something went wrong</description>
    /// </item>
    /// <item>
    /// <description><see cref="Facebook.Unity.IResult.Cancelled"/> - the user cancelled the dialog</description>
    /// </item>
    /// <item>
    /// <description><see cref="Facebook.Unity.IResult.ResultDictionary"/> - generically parsed event data
    /// from deferred App Links and app invite events</description>
    /// </item>
    /// <item>
    /// <description><see cref="Facebook.Unity.IAppLinkResult"/> - results from a dialog or callback for app links</description>
    /// </item>
    /// <item>
    /// <description><see cref="Facebook.Unity.IAppRequestResult"/> - results from a Request dialog or the Sent Requests Graph API</description>
    /// </item>
    /// <item>
    /// <description><see cref="Facebook.Unity.IGraphResult"/> - results from your custom Graph API call</description>
    /// </item>
    /// <item>
    /// <description><see cref="Facebook.Unity.IGroupCreateResult"/> - results from a group create call</description>
    /// </item>
    /// <item>
    /// <description><see cref="Facebook.Unity.ILoginResult"/> - results from a login call</description>
    /// </item>
    /// <item>
    /// <description><see cref="Facebook.Unity.IShareResult"/> - results from a share dialog or a custom OG story share call</description>
    /// </item>
    /// </list>
    /// </remarks>
    public interface IResult
    {
        /// <summary>
        /// Gets the error emitted as a result of an operation on the Facebook SDK.
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Gets a dictionary containing generically parsed event data from deferred App Links and app invite events.
        /// </summary>
        ///
        /// <example>
        /// <code>
        /// if (result.ResultDictionary.ContainsKey(AppLinkResult.TargetUrlKey))
        /// {
        ///     DealWithAppLink(result.ResultDictionary[AppLinkResult.TargetUrlKey] as string);
        /// }
        /// </code>
        /// </example>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>
        /// Gets the JSON results of the Facebook SDK operation.
        /// </summary>
        string RawResult { get; }

        /// <summary>
        /// Gets a value indicating if the operation was cancelled by the user.
        /// </summary>
        bool Cancelled { get; }
    }
}
