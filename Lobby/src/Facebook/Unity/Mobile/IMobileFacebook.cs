/*
 * Extends IFacebook for mobile with a settable share dialog mode and two callback-based requests,
 * an app invite and a deferred App Link fetch.
 */
using System;
using Facebook.Unity.Mobile.Android;

namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebook : IFacebook
    {
        ShareDialogMode ShareDialogMode { get; set; }

        void AppInvite(
            Uri appLinkUrl,
            Uri previewImageUrl,
            FacebookDelegate<IAppInviteResult> callback);

        void FetchDeferredAppLink(FacebookDelegate<IAppLinkResult> callback);
    }
}
