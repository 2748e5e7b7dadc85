// Shows rewarded and interstitial ads. No ad network is linked in this build: an ad is always ready, shown at once and reported as watched to the end.
using System;
using UniRx;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public class AdsService
    {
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
                Debug.Log("[Ads] " + kind + " ad shown");
                return Observable.Return(new AdsResult { AdsShowResult = AdsShowResult.FINISHED, Cancelled = false });
            });
        }
    }
}
