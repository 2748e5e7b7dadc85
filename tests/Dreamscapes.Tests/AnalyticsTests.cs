// The analytics hub's back ends (AWS, PlayFab, Unity Analytics) record what the game sends in the data folder: the
// loading events, questPlay on a quest, coinUsage / boosterGet on a booster buy, a paid purchase.
using System.Collections.Generic;
using System.IO;
using Fentaza.Dreamscapes;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenject;
using static GameProcess;

public class AnalyticsTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";

    /// <summary>
    /// Record reads the whole file on every call, so a Contains sees every event written so far.
    /// </summary>
    static string Record(string file) => File.ReadAllText(Path.Combine(Application.persistentDataPath, file));

    static void Tap(string path)
    {
        Assert.True(EngineHost.Click(Find(path)), "nothing took the click on " + path);
        // 20 frames let the clicked window open and its events be written before the records are
        // read.
        EngineHost.Frames(20);
    }

    [Fact]
    public void LoadingQuestBoosterBuyAndPurchaseAreRecordedByTheBackEnds()
    {
        var logs = new List<string>();
        // Finished sets level 5, and SetLevel(3) then overrides it. With A01-D01-01 done, the book
        // holds the weeds' quest.
        ArriveHome(m => { DecorateTests.Finished(3, 1000, "A01-D01-01")(m); m.SetLevel(3); }, logs);   // the bench done: the weeds' quest
        Assert.Contains("\"eventType\":\"loadingFinish\"", Record("aws/analytics.jsonl"));

        Tap(Home + "Footer(Clone)/Level");
        Tap(Home + "CanvasGUILoadoutBooster(Clone)/Window/Boosters/DoubleFlying");
        // Buying a booster the player lacks writes two events: the coins spent and the booster
        // got.
        Tap(Home + "GUIPanelNotEnoughBooster(Clone)/Window/Buy");
        Assert.Contains("\"eventType\":\"coinUsage\"", Record("aws/analytics.jsonl"));
        Assert.Contains("\"eventType\":\"boosterGet\"", Record("aws/analytics.jsonl"));
        Tap(Home + "Reward(Clone)/Window/Continue");
        Tap(Home + "CanvasGUILoadoutBooster(Clone)/Window/Close");

        Tap(Home + "Footer(Clone)/QuestBook");
        Tap(Home + "QuestBook(Clone)/Window/Quests/QuestItem(Clone)/Panel/Clear");
        Assert.Contains("\"eventType\":\"questPlay\"", Record("aws/analytics.jsonl"));

        // A paid purchase, claimed as the shop claims it; and its IAP event as TTIAP sends it to every back end.
        var iap = ProjectContext.Instance.Container.Resolve<IAPService>();
        // The test store pays only while this flag is on. The finally block turns it off even if
        // Purchase throws, so later code meets a store that does not pay.
        StandardPurchasingModule.Instance().testStorePays = true;
        try { iap.Purchase("coin_pack_1").Subscribe(r => iap.ClaimIapReward(r.IapID)); }
        finally { StandardPurchasingModule.Instance().testStorePays = false; }
        Assert.Contains("\"eventType\":\"inAppPurchase\"", Record("aws/analytics.jsonl"));
        // The store, price, currency and transaction id are fixed values. The checks below only
        // look for the product in each back end's file.
        Fentaza.Analytics.TTAnalytics.Instance.SendIAPEvent("GooglePlay", "coin_pack_1", 0.99m, "USD", "t1");
        Assert.Contains("\"_product_id\":\"coin_pack_1\"", Record("aws/analytics.jsonl"));
        Assert.Contains("\"EventName\":\"iap_purchase\"", Record("playfab/events.jsonl"));
        Assert.Contains("\"productId\":\"coin_pack_1\"", Record("unity-analytics/events.jsonl"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
