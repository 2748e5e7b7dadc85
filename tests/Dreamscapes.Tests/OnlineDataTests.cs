// Online data: the dev setup scenes choose the environment and the announcement date; outside Development the
// splash reads the content server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameProcess;

/// <summary>
/// Every test fills logs with lines of the form "type: message", and the asserts match on those
/// prefixes, such as "Error:" or "Log:".
/// </summary>
public class OnlineDataTests
{
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// Clicks the object at that path, with the path as the failure message if the click fails,
    /// then runs two frames so the click takes effect.
    /// </summary>
    static void Click(string path) { Assert.True(EngineHost.Click(Find(path)), path); EngineHost.Frames(2); }

    /// <summary>
    /// Clicks the field first so that it takes the typed text.
    /// </summary>
    static void TypeInto(string path, string text) { Click(path); Assert.True(EngineHost.Type(text)); }

    /// <summary>
    /// Each call gives a new folder under the temp path, so a test starts from saved data of its
    /// own unless it passes a folder on.
    /// </summary>
    static string NewDataDir() => Path.Combine(Path.GetTempPath(), "dreamscapes-online-" + Guid.NewGuid().ToString("N"));

    // The dev setup in an environment (on the data folder, the player at the level), then the date setter with the given
    // day, month, year and Submit.
    void SetUp(string environment, ContentServer server, string day, string month, string year, string dataDir = null, int level = 1)
    {
        Start(dataDir ?? NewDataDir());
        // Formats every engine log as its type, a colon and the message, which is the form the
        // tests' StartsWith and Contains checks expect.
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        Zenject.ProjectContext.Instance.Container.Resolve<Fentaza.Dreamscapes.PlayerStateDataMutator>().SetLevel(level);
        SceneManager.LoadScene("00-AppDevSetup");
        EngineHost.Frames(2);
        Click("Canvas/" + environment);
        // With no server (null) this step is skipped, and the game is not pointed at any content
        // server.
        server?.PointGameAtIt();
        TypeInto("Canvas/Date", day);
        TypeInto("Canvas/Month", month);
        TypeInto("Canvas/Year", year);
        Click("Canvas/Submit");
    }

    // From the disclaimer: the splash, Play, home.
    static void GoHome()
    {
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        Assert.True(EngineHost.Click(Find(SplashMenu + "Play")));
        EngineHost.Frames(200);
    }

    [Fact]
    public void StagingWithADateReadsTheServerAndTheSplashShowsS_ABadDateIsRefused()
    {
        using var server = new ContentServer();
        // The 31st of February is refused: the setter shows its error and stays in its scene.
        SetUp("Staging", server, "31", "02", "2026");
        Assert.Equal("Invalid Input Date", TextOf("Canvas/ErrorMessage"));
        Assert.Equal("Announcement Date Setter", SceneManager.GetActiveScene().name);

        // Only the day is retyped; the month and year typed before stay in their fields.
        TypeInto("Canvas/Date", "10");
        Click("Canvas/Submit");
        Assert.Equal("01-Disclaimer", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        // The splash's client version ends in "-S" once the Staging environment is chosen.
        Assert.EndsWith("-S", TextOf(SplashMenu + "ClientVersion"));
        Assert.True(Find(SplashMenu + "Play").activeInHierarchy);
        Assert.Contains("/dreamscapes/staging/announcements/manifest.json", server.Requested);
    }

    [Fact]
    public void WithTheServerStoppedTheSplashLogsTheErrorAndStillOffersPlay()
    {
        // The server is not in a using block here, because it is disposed by hand before the
        // splash loads, so the splash's requests to it fail.
        var server = new ContentServer();
        SetUp("Staging", server, "10", "12", "2026");
        server.Dispose();
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        Assert.Contains(logs, l => l.StartsWith("Error: [Init Load] Error"));
        Assert.True(Find(SplashMenu + "Play").GetComponent<UnityEngine.UI.Button>().IsInteractable());
        // The splash's modal path is built from SplashMenu by putting "SplashModal(Clone)" in
        // place of its main menu window part; that modal must stay hidden after the load error.
        Assert.False(Find(SplashMenu.Replace("SplashMainMenu(Clone)/Window/", "SplashModal(Clone)")).GetComponent<Canvas>().enabled);
    }

    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";

    static bool Shown(string window) => Find(Home + window).GetComponent<Canvas>().enabled;

    // Back home on the same data (a restart), through the splash.
    static void Restart()
    {
        // Starts again on Application.persistentDataPath, the folder the running game already
        // uses, so the saved state, including the claim record, carries over.
        Start(Application.persistentDataPath);
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        Assert.True(EngineHost.Click(Find(SplashMenu + "Play")));
        EngineHost.Frames(200);
    }

    [Fact]
    public void TheSplashClaimsTheDayReward_HomeShowsIt_OnceADay_TheNextDayTheNext()
    {
        // With the day's reward not yet claimed, the splash claims it: 100 coins plus day 1's 25
        // shows 125 at home.
        ArriveHome(m => { m.SetLevel(2); m.SetCoin(100); }, logs, dailyRewardClaimed: false);
        Assert.Equal("125", TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.True(Shown("DailyReward(Clone)"));
        Assert.Equal("Day 1: COIN x25 - today", TextOf(Home + "DailyReward(Clone)/Window/Day 1"));
        Click(Home + "DailyReward(Clone)/Window/Collect");
        EngineHost.Frames(15);
        Assert.True(Shown("Reward(Clone)"));
        Assert.Equal("x25", TextOf(Home + "Reward(Clone)/Window/Rewards/Reward(Clone)/Amount"));
        Click(Home + "Reward(Clone)/Window/Continue");
        EngineHost.Frames(10);
        Assert.False(Shown("Reward(Clone)"));

        Restart();
        // After a restart on the same day the coins stay at 125 and no reward window opens, so the
        // reward is given only once a day.
        Assert.Equal("125", TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.False(Shown("DailyReward(Clone)"));

        // A day later (the server's record of the claim moved a day back), the second day's reward.
        var gamers = Path.Combine(Application.persistentDataPath, "cotc", "gamers.json");
        // The date is taken five hours before UTC now and then a day earlier. At 03:00 UTC, for
        // example, minus five hours falls on the previous calendar day, so the claim date written
        // is two calendar days back.
        var yesterday = DateTime.UtcNow.AddHours(-5).Date.AddDays(-1).ToString("yyyy-MM-dd");
        // Rewrites every "claimDate" value in the server's gamers.json to that date, leaving the
        // rest of the file as it was.
        File.WriteAllText(gamers, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(gamers), @"""claimDate"": ""\d{4}-\d\d-\d\d""", @"""claimDate"": """ + yesterday + @""""));
        Restart();
        // Day 2 adds 50 to the 125 already held, which gives 175.
        Assert.Equal("175", TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.Equal("Day 2: COIN x50 - today", TextOf(Home + "DailyReward(Clone)/Window/Day 2"));
        Assert.Equal("Day 1: COIN x25 - claimed", TextOf(Home + "DailyReward(Clone)/Window/Day 1"));
    }

    const string Announcement = Home + "Announcement(Clone)/Window/";

    [Fact]
    public void HomeShowsTheLocalThenTheServedAnnouncements_DontShowAgainHolds_TheRewardOneIsAWidget()
    {
        using var server = new ContentServer();
        var data = NewDataDir();
        // Uses a data folder of its own that is passed on, so the restart below runs on the same
        // saved state.
        SetUp("Staging", server, "10", "12", "2026", data, level: 12);
        GoHome();
        Assert.True(Shown("Announcement(Clone)"));   // the one shipped with the game
        Click(Announcement + "Banner");   // its banner opens its link too
        Assert.Contains("Log: [Application.OpenURL] https://example.com/dreamscapes", logs);
        Click(Announcement + "Close");
        EngineHost.Frames(10);
        Assert.True(Shown("Announcement(Clone)"));   // the served one of the day, its banner loaded from the server
        Assert.NotNull(Find(Announcement + "Banner/Image").GetComponent<UnityEngine.UI.RawImage>().texture);
        Click(Announcement + "Banner");
        Assert.Contains("Log: [Application.OpenURL] https://example.com/dreamscapes/news", logs);
        // Don't show again hides the served announcement for the rest of the day; the next one in
        // the queue, the reward announcement, opens in its place.
        Click(Announcement + "DontShowAgain");
        EngineHost.Frames(10);
        Assert.True(Shown("Announcement(Clone)"));   // the reward one
        Click(Announcement + "Close");
        EngineHost.Frames(10);
        Assert.False(Shown("Announcement(Clone)"));
        Click(Home + "DailyReward(Clone)/Window/Collect");   // the queue goes on: the day's reward, then the widgets
        EngineHost.Frames(15);
        Click(Home + "Reward(Clone)/Window/Continue");
        EngineHost.Frames(15);

        var coins = TextOf(Home + "Header(Clone)/Coin/Count");
        Click(Home + "Widget(Clone)/Left/Widget(Clone)");
        EngineHost.Frames(15);
        // The reward widget adds 100 coins to the count shown before the click.
        Assert.Equal((int.Parse(coins) + 100).ToString(), TextOf(Home + "Header(Clone)/Coin/Count"));

        // Restarted the same day: nothing to show (the local one closed, the news not again today, the reward claimed).
        SetUp("Staging", server, "10", "12", "2026", data, level: 12);
        GoHome();
        Assert.False(Shown("Announcement(Clone)"));
    }

    // The win streak's announcement stays in the announcement list (unlike the challenge's and the gown's): it shows as one.
    [Fact]
    public void OnTheWinStreaksDayItsAnnouncementShowsItsBanner()
    {
        using var server = new ContentServer();
        // On this day the served announcements include the win streak's, whose banner image must
        // be fetched from the server.
        SetUp("Staging", server, "13", "12", "2026", level: 2);
        GoHome();
        Click(Announcement + "Close");   // the one shipped with the game
        EngineHost.Frames(10);
        Assert.True(Shown("Announcement(Clone)"));
        Assert.NotNull(Find(Announcement + "Banner/Image").GetComponent<UnityEngine.UI.RawImage>().texture);
        Assert.Contains("/dreamscapes/staging/images/streak-winter.png", server.Requested);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error"));
    }

    [Fact]
    public void TheDailyDealWidgetListsTheServedDeals_BuyAnswersUnpaid()
    {
        using var server = new ContentServer();
        // Level 16, on a day with no served announcements, so only the shipped announcement has to
        // be closed before the daily reward.
        SetUp("Staging", server, "01", "01", "2026", level: 16);   // a day with no served announcements
        GoHome();
        Click(Announcement + "Close");
        EngineHost.Frames(10);
        Click(Home + "DailyReward(Clone)/Window/Collect");
        EngineHost.Frames(15);
        Click(Home + "Reward(Clone)/Window/Continue");
        EngineHost.Frames(15);

        Click(Home + "Widget(Clone)/Right/WidgetDailyDeal(Clone)");
        EngineHost.Frames(15);
        Assert.True(Shown("DailyDeal(Clone)"));
        Assert.Equal("COIN x500", TextOf(Home + "DailyDeal(Clone)/Window/Deals/daily_deal_1/Rewards"));
        Assert.Equal("LIFE x3, BOOSTER_RAINBOW x1", TextOf(Home + "DailyDeal(Clone)/Window/Deals/daily_deal_2/Rewards"));
        var coins = TextOf(Home + "Header(Clone)/Coin/Count");
        Click(Home + "DailyDeal(Clone)/Window/Deals/daily_deal_1/Buy");
        EngineHost.Frames(15);
        Assert.True(Shown("Modal(Clone)"));
        // The unpaid purchase shows the modal and leaves the coin count as it was before Buy.
        Assert.Equal(coins, TextOf(Home + "Header(Clone)/Coin/Count"));
    }
}
