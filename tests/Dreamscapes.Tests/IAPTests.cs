// A purchase through the game's IAPService goes to the store stand-in: unpaid by default, paid (prize claimed) only when the test's store pays.
using System;
using System.IO;
using Fentaza.Dreamscapes;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenject;

/// <summary>
/// Only ProjectContext services are used; no scene is loaded.
/// </summary>
public class IAPTests
{
    [Fact]
    public void PurchaseIsPaidOnlyWhenTheStorePays()
    {
        GameProcess.Start(Path.Combine(Path.GetTempPath(), "dreamscapes-iap-" + Guid.NewGuid().ToString("N")));
        var container = ProjectContext.Instance.Container;
        var iapService = container.Resolve<IAPService>();
        var playerState = container.Resolve<PlayerStateData>();
        // The starting coins are read so the reward can be checked as a difference.
        int coins = playerState.coin.Value;

        IAPPurchaseResult result = null;
        // The result is read straight after Subscribe, so this relies on the purchase observable
        // emitting during Subscribe; otherwise result stays null.
        iapService.Purchase("coin_pack_1").Subscribe(r => result = r);
        Assert.False(result.IsSuccess);

        try
        {
            // The flag is set back in finally, so later purchases in the shared process meet an
            // unpaying store even if Purchase throws.
            StandardPurchasingModule.Instance().testStorePays = true;
            iapService.Purchase("coin_pack_1").Subscribe(r => result = r);
        }
        finally
        {
            StandardPurchasingModule.Instance().testStorePays = false;
        }
        Assert.True(result.IsSuccess);
        Assert.Equal(0.99m, result.Price);
        Assert.Equal("$0.99", iapService.GetLocalizedPriceFromIAPCatalog("coin_pack_1"));

        // Claiming grants the reward on its own, separate from the purchase: 100 coins for
        // coin_pack_1.
        iapService.ClaimIapReward(result.IapID);
        Assert.Equal(coins + 100, (int)playerState.coin.Value);
    }
}
