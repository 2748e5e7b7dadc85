// Stand-in for the ad network SDK (IronSource in the game's AdsServiceSettings), not the real product: no network, no
// video. A rewarded video or an interstitial is always available; showing one logs it and reports it watched to the end
// at once. The game's AdsService and InterstitialAdsService call it.
using System;
using UnityEngine;

public static class AdNetwork
{
    public static bool IsAvailable(string placement) => true;

    // Shows an ad of the placement ("Rewarded", "Interstitial"); onClosed(true) when it was watched to the end.
    public static void Show(string placement, Action<bool> onClosed)
    {
        Debug.Log("[Ads] " + placement + " ad shown");
        // Runs before Show returns, unlike a real ad SDK, which calls back only after the ad
        // closes.
        onClosed(true);
    }
}
