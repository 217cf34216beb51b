using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    using UnityEngine;

    /// <summary>
    /// Per-platform banner client. Unlike the interstitial client it has no IsLoaded, so load state
    /// cannot be queried here, and the screen position is fixed by the AdPosition given at
    /// creation.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Creates a banner view.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID for the banner.</param>
        /// <param name="adSize">The size of the banner.</param>
        /// <param name="position">The <see cref="GoogleMobileAds.Api.AdPosition"/> position on
        ///     screen where the ad should be placed</param>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        /// Loads an banner ad.
        /// </summary>
        /// <param name="request">The <see cref="GoogleMobileAds.Api.AdRequest"/> used to load the ad.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the banner view.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Hides the banner view.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Destroys the banner view.
        /// </summary>
        void DestroyBannerView();
    }
}
