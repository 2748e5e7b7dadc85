// Shows rewarded and interstitial ads. No ad network is linked in this build: an ad is always ready, shown at once and reported as watched to the end.
using System;
using UniRx;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public class AdsService
    {
        public bool IsAdsPlaying { get; private set; }

        public bool isRewardedAdsReady()
        {
            return true;
        }

        public IObservable<AdsResult> ShowRewardedAds()
        {
            return Show("Rewarded");
        }

        public IObservable<AdsResult> ShowInterstitialAds()
        {
            return Show("Interstitial");
        }

        private IObservable<AdsResult> Show(string kind)
        {
            return Observable.Defer(() =>
            {
                IsAdsPlaying = true;
                Debug.Log("[Ads] " + kind + " ad shown");
                IsAdsPlaying = false;
                return Observable.Return(new AdsResult { AdsShowResult = AdsShowResult.FINISHED, Cancelled = false });
            });
        }
    }
}
