// Shows rewarded and interstitial ads through the ad network (stubs/AdNetwork stands in for it) and reports how each ended.
using System;
using UniRx;

namespace Fentaza.Dreamscapes
{
    public class AdsService
    {
        public bool isRewardedAdsReady()
        {
            return AdNetwork.IsAvailable("Rewarded");
        }

        public IObservable<AdsResult> ShowRewardedAds()
        {
            return Show("Rewarded");
        }

        public IObservable<AdsResult> ShowInterstitialAds()
        {
            return Show("Interstitial");
        }

        /// <summary>
        /// Each subscription calls AdNetwork.Show once, and the callback sends one AdsResult and
        /// then completes. A finished ad gives FINISHED with Cancelled false. Any other outcome
        /// gives SKIPPED with Cancelled true, so callers can test either field.
        /// </summary>
        private IObservable<AdsResult> Show(string placement)
        {
            return Observable.Create<AdsResult>(observer =>
            {
                AdNetwork.Show(placement, finished =>
                {
                    observer.OnNext(new AdsResult { AdsShowResult = finished ? AdsShowResult.FINISHED : AdsShowResult.SKIPPED, Cancelled = !finished });
                    observer.OnCompleted();
                });
                // Disposing the subscription runs nothing here, so it cannot stop an ad that is
                // already showing.
                return Disposable.Empty;
            });
        }
    }
}
