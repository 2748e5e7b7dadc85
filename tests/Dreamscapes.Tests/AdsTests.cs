// Rewarded ads: the home's ads widget -> Watch -> the reward window and the coins; the next watch waits out the cooldown.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class AdsTests
{
    /// <summary>
    /// The scene name comes before the colon and the object path under the main menu's window group
    /// after it. Every Home + ... path below is relative to this.
    /// </summary>
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    readonly List<string> logs = new List<string>();

    [Fact]
    public void AdsWidgetWatchGivesCoinsAndTheNextWatchWaitsOutTheCooldown()
    {
        // Level 3 with no coins, so the header's coin count after the watch is exactly the reward.
        ArriveHome(m => { m.SetLevel(3); m.SetCoin(0); }, logs);
        Assert.True(EngineHost.Click(Find(Home + "Widget(Clone)/Left/WidgetAds(Clone)")));
        // 15 frames after each click let the window open or close before its Canvas is read.
        EngineHost.Frames(15);
        Assert.True(Find(Home + "WatchAds(Clone)").GetComponent<Canvas>().enabled);
        Assert.True(EngineHost.Click(Find(Home + "WatchAds(Clone)/Window/Watch")));
        EngineHost.Frames(15);

        Assert.True(Find(Home + "Reward(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal("Thanks for watching!", TextOf(Home + "Reward(Clone)/Window/Title"));
        // The test only bounds the reward, so it reads the amount from the header. The reward row
        // must then show the same number with an "x" before it.
        int coins = int.Parse(TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.InRange(coins, 50, 100);   // the COINS row of the app config
        Assert.Equal("x" + coins, TextOf(Home + "Reward(Clone)/Window/Rewards/Reward(Clone)/Amount"));
        Assert.True(EngineHost.Click(Find(Home + "Reward(Clone)/Window/Continue")));
        EngineHost.Frames(15);
        // With the hour's one watch used, EngineHost.Find finds no ads widget on the left any
        // more.
        Assert.Null(EngineHost.Find(Home + "Widget(Clone)/Left/WidgetAds(Clone)"));

        // The one watch of the hour is used: no watch until the cooldown (3600 s) has run out.
        var project = ProjectContext.Instance.Container;
        var ads = project.Resolve<AdsMainMenuSystem>();
        EngineHost.Frames(45);
        // Right after the watch, the coins ad must still be refused.
        Assert.False(ads.CheckValidShowAds(RewardedAdsRow.REWARD_ADS_ID_COINS));
        // Backdating the coins ad's last-change stamp to 3601 s ago, one second past the 3600 s
        // cooldown, takes the place of waiting an hour.
        project.Resolve<LifeSystem>().LifeLastChanged(RewardedAdsRow.REWARD_ADS_ID_COINS).Value = DateTimeUtility.GetUnixTimestampNow() - 3601;
        EngineHost.Frames(45);
        Assert.True(ads.CheckValidShowAds(RewardedAdsRow.REWARD_ADS_ID_COINS));
        // Errors logged anywhere in the flow fail the test, not only failed asserts.
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    // The loadout's Bonus: a video for extra moves; the level starts with them. A win that ends the set number of levels
    // (ads.interstitialAdsInterval, 2) since the last ad shows an interstitial on the way home.
    [Fact]
    public void LoadoutBonusWatchStartsTheLevelWithTheExtraMovesAndTheWinShowsTheInterstitial()
    {
        // Level 2 has 20 moves, which the bonus raises to 23.
        ArriveHome(m => m.SetLevel(2), logs);
        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        Assert.True(EngineHost.Click(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/Bonus")));
        EngineHost.Frames(15);
        Assert.True(Find(Home + "WatchAdsBooster(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal("+3", TextOf(Home + "WatchAdsBooster(Clone)/Window/Offered/Bonus(Clone)/Amount"));
        Assert.True(EngineHost.Click(Find(Home + "WatchAdsBooster(Clone)/Window/Watch")));
        EngineHost.Frames(15);
        Assert.False(Find(Home + "WatchAdsBooster(Clone)").GetComponent<Canvas>().enabled);
        // The watched bonus shows as active in the loadout before Play.
        Assert.NotNull(EngineHost.Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/ActiveBonus/Bonus(Clone)"));

        var gameplayAds = ProjectContext.Instance.Container.Resolve<AdsGameplaySystem>();
        // With an interval of 2, playTimes 1 makes this level's win the one that reaches it. The
        // counter is back to 0 after the interstitial.
        gameplayAds.playTimes = 1;   // one level played since the last interstitial
        Assert.True(EngineHost.Click(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/Play")));
        EngineHost.Frames(300);
        const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";
        Assert.Equal("23", TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));   // level 2's 20 and 3

        AudioTests.PlayToTheResult(() => { });
        // The interstitial comes only after Continue, on the way home, not on the result screen.
        Assert.DoesNotContain("Log: [Ads] Interstitial ad shown", logs);
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIResult(Clone)/Result/Continue")));
        EngineHost.Frames(300);
        Assert.Contains("Log: [Ads] Interstitial ad shown", logs);
        Assert.Equal(0, gameplayAds.playTimes);
        Assert.Equal("04-Environment", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
