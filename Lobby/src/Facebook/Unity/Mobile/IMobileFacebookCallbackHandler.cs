
/*
 * Adds two completion handlers to IFacebookCallbackHandler, each taking the finished call's
 * message string.
 */
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);
    }
}
