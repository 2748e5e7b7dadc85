// J32 rewarded ads: the home's ads widget -> Watch -> the reward window and the coins; the next watch waits out the cooldown.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class AdsTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    readonly List<string> logs = new List<string>();

    [Fact]
    public void AdsWidgetWatchGivesCoinsAndTheNextWatchWaitsOutTheCooldown()
    {
        ArriveHome(m => { m.SetLevel(3); m.SetCoin(0); }, logs);
        Assert.True(EngineHost.Click(Find(Home + "Widget(Clone)/Left/WidgetAds(Clone)")));
        EngineHost.Frames(15);
        Assert.True(Find(Home + "WatchAds(Clone)").GetComponent<Canvas>().enabled);
        Assert.True(EngineHost.Click(Find(Home + "WatchAds(Clone)/Window/Watch")));
        EngineHost.Frames(15);

        Assert.True(Find(Home + "Reward(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal("Thanks for watching!", TextOf(Home + "Reward(Clone)/Window/Title"));
        int coins = int.Parse(TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.InRange(coins, 50, 100);   // the COINS row of the app config
        Assert.Equal("x" + coins, TextOf(Home + "Reward(Clone)/Window/Rewards/Reward(Clone)/Amount"));
        Assert.True(EngineHost.Click(Find(Home + "Reward(Clone)/Window/Continue")));
        EngineHost.Frames(15);
        Assert.Null(EngineHost.Find(Home + "Widget(Clone)/Left/WidgetAds(Clone)"));

        // The one watch of the hour is used: no watch until the cooldown (3600 s) has run out.
        var project = ProjectContext.Instance.Container;
        var ads = project.Resolve<AdsMainMenuSystem>();
        EngineHost.Frames(45);
        Assert.False(ads.CheckValidShowAds(RewardedAdsRow.REWARD_ADS_ID_COINS));
        project.Resolve<LifeSystem>().LifeLastChanged(RewardedAdsRow.REWARD_ADS_ID_COINS).Value = DateTimeUtility.GetUnixTimestampNow() - 3601;
        EngineHost.Frames(45);
        Assert.True(ads.CheckValidShowAds(RewardedAdsRow.REWARD_ADS_ID_COINS));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
