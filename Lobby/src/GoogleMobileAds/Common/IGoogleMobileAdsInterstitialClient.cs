using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Per-platform interstitial client. No method takes a callback and only IsLoaded returns
    /// anything, so load state can only be seen by polling IsLoaded before showing.
    /// </summary>
    internal interface IGoogleMobileAdsInterstitialClient
    {
        /// <summary>
        /// Creates an interstitial ad.
        /// </summary>
        /// <param name="adUnitId">The ad unit ID for the ad</param>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Loads an interstitial ad.
        /// </summary>
        /// <param name="request">A <see cref="GoogleMobileAds.Api.AdRequest"/> used to load the interstitial.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Determines if the interstitial ad is loaded.
        /// </summary>
        /// <returns>true if the interstitial ad is loaded.</returns>
        bool IsLoaded();

        /// <summary>
        /// Shows the interstitial ad.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Destroys the interstitial.
        /// </summary>
        void DestroyInterstitial();
    }
}
