// The IAP shop: opened when coins run short (lives refill, booster buy); the store stand-in answers unpaid, so a buy
// shows the failed-purchase modal and the coins stay; only when the test's store pays do the coins and the reward come.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenject;
using static GameProcess;

public class ShopTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Shop = Home + "Shop(Clone)/Window/";
    readonly List<string> logs = new List<string>();

    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;

    [Fact]
    public void RefillWithTooFewCoinsOpensTheShopWhereAnUnpaidBuyFailsAndCloseReturnsToTheLives()
    {
        // Two lives and 100 coins: Refill costs more than the player has, so it opens the shop
        // instead.
        ArriveHome(m => { m.SetLevel(3); m.SetLife(2); m.SetCoin(100); }, logs);
        Assert.True(EngineHost.Click(Find(Home + "Header(Clone)/Life")));
        EngineHost.Frames(15);
        Assert.True(EngineHost.Click(Find(Home + "Lives(Clone)/Window/Refill")));
        EngineHost.Frames(15);
        Assert.True(Shown(Home + "Shop(Clone)"));
        Assert.Equal("100", TextOf(Shop + "Coin/Count"));
        Assert.Equal("Dreamer's Bundle", TextOf(Shop + "Normal/Bundles/Bundle(Clone)/Content/Title"));
        Assert.Equal("$7.99", TextOf(Shop + "Normal/Bundles/Bundle(Clone)/Content/Price"));
        // GetChild(1) is the second pack in hierarchy order, so reordering the packs changes which
        // one is bought.
        var pack = Find(Shop + "Normal/Packs").transform.GetChild(1);
        Assert.Equal("$4.99", pack.Find("Content/Price").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("550", pack.Find("Content/Normal/Coins").GetComponent<UnityEngine.UI.Text>().text);

        Assert.True(EngineHost.Click(pack.gameObject));
        EngineHost.Frames(15);
        Assert.True(Shown(Home + "Modal(Clone)"));
        Assert.Equal("The purchase could not be completed.", TextOf(Home + "Modal(Clone)/Window/Message"));
        // The unpaid buy leaves the coins at the 100 the player came with.
        Assert.Equal(100, (int)ProjectContext.Instance.Container.Resolve<PlayerStateData>().coin.Value);
        Assert.True(EngineHost.Click(Find(Home + "Modal(Clone)/Window/Close")));
        EngineHost.Frames(15);
        Assert.True(Shown(Home + "Shop(Clone)"));
        // The back button works again after the unpaid buy: it closes the shop to the lives window, whose Refill reopens it.
        EngineHost.Key(KeyCode.Escape);
        // After the modal closes, Escape closes the shop and returns to the lives window beneath
        // it.
        EngineHost.Frames(15);
        Assert.False(Shown(Home + "Shop(Clone)"));
        Assert.True(Shown(Home + "Lives(Clone)"));
        Assert.True(EngineHost.Click(Find(Home + "Lives(Clone)/Window/Refill")));
        EngineHost.Frames(15);
        Assert.True(Shown(Home + "Shop(Clone)"));

        // Paid (the test's store): the coins of the pack and the success reward.
        StandardPurchasingModule.Instance().testStorePays = true;
        // The flag is reset in finally so that a failing click cannot leave later tests on a
        // paying store.
        try
        {
            Assert.True(EngineHost.Click(pack.gameObject));
            EngineHost.Frames(15);
        }
        finally
        {
            StandardPurchasingModule.Instance().testStorePays = false;
        }
        // 100 coins plus the pack's 550 gives 650.
        Assert.Equal("650", TextOf(Shop + "Coin/Count"));
        Assert.True(Shown(Home + "Reward(Clone)"));
        Assert.Equal("Thank you for your purchase!", TextOf(Home + "Reward(Clone)/Window/Title"));
        Assert.True(EngineHost.Click(Find(Home + "Reward(Clone)/Window/Continue")));
        EngineHost.Frames(15);

        Assert.True(EngineHost.Click(Find(Shop + "Close")));
        EngineHost.Frames(15);
        Assert.False(Shown(Home + "Shop(Clone)"));
        Assert.True(Shown(Home + "Lives(Clone)"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // The loadout's second booster, the rainbow, none left: its buy window asks the app config's price (booster2CoinCost);
    // with a coin too few its Buy opens the shop, with enough it takes them.
    [Fact]
    public void TheRainbowsBuyWindowAsksItsPriceOpensTheShopWithTooFewCoinsAndTakesThemWithEnough()
    {
        // 399 coins is one fewer than the rainbow's price of 400, so its Buy opens the shop.
        ArriveHome(m => { m.SetLevel(2); m.SetCoin(399); }, logs);
        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        const string Rainbow = Home + "CanvasGUILoadoutBooster(Clone)/Window/Boosters/Rainbow";
        const string Buy = Home + "GUIPanelNotEnoughBooster(Clone)/Window/Buy";
        Assert.True(EngineHost.Click(Find(Rainbow)));
        EngineHost.Frames(15);
        Assert.Equal("400", TextOf(Buy + "/Cost"));
        Assert.True(EngineHost.Click(Find(Buy)));
        EngineHost.Frames(15);
        Assert.True(Shown(Home + "Shop(Clone)"));
        Assert.Equal("0", TextOf(Rainbow + "/Amount"));

        Assert.True(EngineHost.Click(Find(Shop + "Close")));
        EngineHost.Frames(15);
        // The one added coin makes exactly 400.
        ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>().AddCoin(1);   // as from a coin pack (the store stand-in sells none)
        Assert.True(EngineHost.Click(Find(Buy)));
        EngineHost.Frames(15);
        // Buy takes all 400 coins, leaving 0, and adds 3 rainbows.
        Assert.Equal("0", TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.Equal("3", TextOf(Rainbow + "/Amount"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
