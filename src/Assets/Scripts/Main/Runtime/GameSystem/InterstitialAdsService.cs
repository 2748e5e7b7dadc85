// Shows interstitial ads. No ad network is linked in this build: an ad is shown at once and reported as watched to the end.
using System;
using UniRx;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public class InterstitialAdsService
    {
        public IObservable<AdsResult> ShowInterstitialAds(bool forceShow)
        {
            return Observable.Defer(() =>
            {
                Debug.Log("[Ads] Interstitial shown");
                return Observable.Return(new AdsResult { AdsShowResult = AdsShowResult.FINISHED, Cancelled = false });
            });
        }
    }
}
