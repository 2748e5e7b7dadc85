// Shows interstitial ads through the AdsService.
using System;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class InterstitialAdsService
    {
        [Inject] private AdsService adsService;

        /// <summary>
        /// Returns AdsService's cold stream, so the interstitial only shows once the caller
        /// subscribes.
        /// </summary>
        public IObservable<AdsResult> ShowInterstitialAds(bool forceShow)
        {
            return adsService.ShowInterstitialAds();
        }
    }
}
