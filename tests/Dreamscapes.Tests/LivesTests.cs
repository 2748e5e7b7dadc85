// Lives: the header's countdown to the next life, a life coming back when it ends, the lives window's refill with coins,
// and unlimited lives running out on the engine's clock.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class LivesTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Header = Home + "Header(Clone)/Life/";
    const string Window = Home + "Lives(Clone)/Window/";
    readonly List<string> logs = new List<string>();

    // A returning player with 2 of 5 lives, the last one lost 'secondsAgo' seconds ago (a life comes back every 1800 s).
    void GoHome(double secondsAgo, int coins = 0) => ArriveHome(m =>
    {
        m.SetLevel(3);
        m.SetCoin(coins);
        m.SetLife(2);
        m.SetLifeLastChanged(DateTimeUtility.GetUnixTimestampNow() - secondsAgo);
    }, logs);

    [Fact]
    public void ReturningPlayerWithFewerLivesSeesTheCountdownAndALifeComesBackWhenItEnds()
    {
        GoHome(secondsAgo: 100);
        Assert.Equal("2", TextOf(Header + "Count"));
        // 1800 - 100 = 1700 s, which is 28:20. The pattern also takes 27:xx for the seconds the
        // arrival itself uses.
        Assert.Matches("^2[78]:[0-5][0-9]$", TextOf(Header + "Countdown"));   // 1800 - 100 s to go (less the run's own seconds)

        // Half an hour goes by (the saved time of the last change is what the countdown runs from).
        var mutator = ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>();
        // 1801 s ago is past one full 1800 s period, so on a later frame one life returns (2 -> 3)
        // and the countdown starts over.
        mutator.SetLifeLastChanged(DateTimeUtility.GetUnixTimestampNow() - 1801);
        EngineHost.Frames(45);
        Assert.Equal("3", TextOf(Header + "Count"));
        Assert.Matches("^(29:[0-5][0-9]|30:00)$", TextOf(Header + "Countdown"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void LivesWindowRefillsWithCoins()
    {
        GoHome(secondsAgo: 0, coins: 1000);
        // Header ends in '/', which is trimmed so the Life object itself is clicked.
        Assert.True(EngineHost.Click(Find(Header.TrimEnd('/'))));
        EngineHost.Frames(15);
        Assert.True(Find(Home + "Lives(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal("2", TextOf(Window + "Count"));
        // The refill covers the 3 missing lives for 900, so 1000 coins become 100.
        Assert.Equal("900", TextOf(Window + "Refill/Price"));
        Assert.Matches("^(29:[0-5][0-9]|30:00)$", TextOf(Window + "NextLife/Countdown"));

        Assert.True(EngineHost.Click(Find(Window + "Refill")));
        EngineHost.Frames(15);
        var player = ProjectContext.Instance.Container.Resolve<PlayerStateData>();
        Assert.Equal(100, (int)player.coin.Value);
        Assert.Equal(5, (int)player.life.Value);
        Assert.Equal("5", TextOf(Header + "Count"));
        Assert.Equal("Full", TextOf(Header + "Countdown"));
        Assert.Equal("100", TextOf(Home + "Header(Clone)/Coin/Count"));
        // The reward window shows the 3 lives granted; its Tap to continue goes back to the lives window.
        Assert.True(Find(Home + "Reward(Clone)").GetComponent<Canvas>().enabled);
        // x3 is 5 - 2, the lives the refill granted.
        Assert.Equal("x3", TextOf(Home + "Reward(Clone)/Window/Rewards/Reward(Clone)/Amount"));
        Assert.Equal("Life", Find(Home + "Reward(Clone)/Window/Rewards/Reward(Clone)/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.True(EngineHost.Click(Find(Home + "Reward(Clone)/Window/Continue")));
        EngineHost.Frames(15);
        Assert.False(Find(Home + "Reward(Clone)").GetComponent<Canvas>().enabled);
        Assert.True(Find(Home + "Lives(Clone)").GetComponent<Canvas>().enabled);
        Assert.True(Find(Window + "Full").activeSelf);   // the window now says the lives are full, with no refill
        Assert.False(Find(Window + "Refill").activeSelf);
    }

    [Fact]
    public void UnlimitedLivesShowInTheHeaderAndRunOut()
    {
        ArriveHome(m => { m.SetLevel(3); m.SetUnlimitedLifeRemainingTime(30); }, logs);
        Assert.True(Find(Header + "Unlimited").activeSelf);
        Assert.False(Find(Header + "Count").activeSelf);
        // Arrival runs 150 + 200 frames, about 11.7 s at the 30 frames a second implied below. 30
        // - 11.7 leaves 00:18, hence under 20 s.
        Assert.Matches("^00:[01][0-9]$", TextOf(Header + "Countdown"));

        // 20 s is more than the time left, so the unlimited lives end within these frames.
        EngineHost.Frames(600);   // 20 s of game time
        Assert.False(Find(Header + "Unlimited").activeSelf);
        Assert.Equal("5", TextOf(Header + "Count"));
        Assert.Equal("Full", TextOf(Header + "Countdown"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
