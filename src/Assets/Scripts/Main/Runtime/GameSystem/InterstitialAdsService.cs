// Shows full-screen (interstitial) ads. No ad network is linked in this build: an ad is shown at once and
// reported as watched to the end, so callers carry on as after a real ad.
using System;
using UniRx;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public class InterstitialAdsService
    {
        public bool IsAdsPlaying { get; private set; }

        public IObservable<AdsResult> ShowInterstitialAds(bool forceShow)
        {
            return Observable.Defer(() =>
            {
                IsAdsPlaying = true;
                Debug.Log("[Ads] Interstitial shown");
                IsAdsPlaying = false;
                return Observable.Return(new AdsResult { AdsShowResult = AdsShowResult.FINISHED, Cancelled = false });
            });
        }
    }
}
