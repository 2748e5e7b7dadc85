/*
 * Ads are set up through InitAds, which returns a bool, and shown by id as an observable of
 * AdsResult.
 */
using System;
using UniRx;

namespace Fentaza.Dreamscapes
{
    public interface IAdsService {

        bool IsAdsPlaying { get; }

        bool InitAds();

        IObservable<AdsResult> ShowAds(string adsId);
    }
}
