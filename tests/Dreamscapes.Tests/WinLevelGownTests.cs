// The win-level gown event: START at home, wins move its bar in the level and each checkpoint grants its reward,
// END once the last checkpoint is won, EXPIRED after the date.
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;

public class WinLevelGownTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";
    readonly List<string> logs = new List<string>();

    // The event: one win gives 50 coins, two give 100 more.
    static string Event(DateTime expiry) => @"{ ""id"": ""gown-1"", ""action"": { ""type"": ""WIN_LEVEL_REWARD"", ""data"": {
        ""winCountRewardData"": [ { ""winLevelCount"": 1, ""rewards"": [ { ""rewardType"": ""COIN"", ""amount"": 50 } ] },
                                 { ""winLevelCount"": 2, ""rewards"": [ { ""rewardType"": ""COIN"", ""amount"": 100 } ] } ],
        ""startDate"": ""2026-01-01T00:00:00"", ""expiryDate"": """ + expiry.ToString("s") + @""" } } }";

    static T Resolve<T>() => ProjectContext.Instance.Container.Resolve<T>();
    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;
    static void Click(string path) { Assert.True(EngineHost.Click(Find(path)), path); EngineHost.Frames(2); }

    // The event as the announcements give it; the splash's announcements step applies it (RefreshWinLevelReward).
    static void ApplyGownEvent(DateTime expiry)
    {
        var announcement = new Announcement(Event(expiry));
        var load = Resolve<BookKeepingLoadData>();
        load.currentGownEventId = announcement.GetId();
        // The cast holds only for a WIN_LEVEL_REWARD action. Another type would throw
        // InvalidCastException.
        load.gownEventData = (WinLevelRewardActionData)announcement.GetAction().actionData;
    }

    // A player at level 2 with no coins comes home with the event applied.
    void HomeWithGownEvent(DateTime expiry, Action<PlayerStateDataMutator> player = null) => ArriveHome(m =>
    {
        m.SetLevel(2);
        m.SetCoin(0);
        player?.Invoke(m);
        // Applied after the player's state is set.
        ApplyGownEvent(expiry);
    }, logs);

    // Plays the next level from the given Play button and wins it; the progress window shows the wins on its bar.
    int WinALevel(string play, float wins)
    {
        Click(play);
        EngineHost.Frames(15);
        Click(Home + "CanvasGUILoadoutBooster(Clone)/Window/Play");
        EngineHost.Frames(300);
        var container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        // Calls the win directly instead of playing moves.
        container.Resolve<WinSystem>().OnSuccess();   // the goals are reached
        EngineHost.Frames(400);
        Assert.True(Shown(Game + "WinLevelProgress(Clone)"));
        Assert.Equal(wins, Find(Game + "WinLevelProgress(Clone)/Window/Progress").GetComponent<UnityEngine.UI.Slider>().value);
        // Read while the match scene and its container are still loaded.
        int winnings = container.Resolve<BookKeepingMatchThreeData>().collectedCoin.Value;
        Click(Game + "CanvasGUIResult(Clone)/Result/Continue");
        EngineHost.Frames(300);
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        return winnings;
    }

    [Fact]
    public void ANewEventShowsStart_EachWinMovesTheBarAndACheckpointGrantsItsCoins_TheLastShowsEnd()
    {
        HomeWithGownEvent(new DateTime(2099, 1, 1));
        var info = Home + "WinLevelInfo(Clone)/Window/";
        Assert.True(Shown(Home + "WinLevelInfo(Clone)"));
        Assert.True(Find(info + "Start").activeSelf);
        Assert.False(Find(info + "End").activeSelf);
        // A far-off expiry shows its remaining time in hours.
        Assert.EndsWith("h", TextOf(info + "Timer/Text"));

        int winnings = WinALevel(info + "LetsGo", wins: 1);
        // Coins started at 0: the level's winnings plus the first checkpoint's 50.
        Assert.Equal((winnings + 50).ToString(), TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.False(Shown(Home + "WinLevelInfo(Clone)"));

        winnings += WinALevel(Home + "Footer(Clone)/Level", wins: 2);
        // Both levels' winnings plus 50 and 100, so 150 from the event.
        Assert.Equal((winnings + 150).ToString(), TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.True(Shown(Home + "WinLevelInfo(Clone)"));
        Assert.True(Find(info + "End").activeSelf);
        Assert.False(Find(info + "Start").activeSelf);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // A new player met the event at level 1, below the live features' level, in an earlier start (its id is saved):
    // START shows once she plays on to that level, and not at the next start.
    [Fact]
    public void APlayerWhoMetTheEventBelowItsLevelSeesStartOnReachingIt_OnlyOnce()
    {
        var never = new DateTime(2099, 1, 1);
        // The saved id is the same as the event's, as from an earlier start. The player is left at
        // level 1.
        ArriveHome(m => { m.SetPlayerGownWinLevelLastEventId("gown-1"); ApplyGownEvent(never); }, logs);
        Click("02-Splash:UI/UIFramework(Clone)/Splash/Splash-Window-Group/IntroCutscene(Clone)/Skip");   // still level 1: the intro
        EngineHost.Frames(400);
        const string dialogue = Home + "Dialogue(Clone)/";
        Click(dialogue + "Skip");   // the first dialogue skipped, the next leads into level 1
        EngineHost.Frames(13);
        // Four lines are clicked through before level 1 loads.
        for (int line = 0; line < 4; line++) { Click(dialogue + "Line"); EngineHost.Frames(13); }
        EngineHost.Frames(300);
        Assert.Equal("05-Match-Three", SceneManager.GetActiveScene().name);
        SceneContainer.Resolve<WinSystem>().OnSuccess();
        EngineHost.Frames(400);
        Click(Game + "CanvasGUIResult(Clone)/Result/Continue");
        EngineHost.Frames(300);
        Assert.True(Shown(Home + "WinLevelInfo(Clone)"));
        Assert.True(Find(Home + "WinLevelInfo(Clone)/Window/Start").activeSelf);

        // The next start keeps this run's save. The event is applied again before the splash, as
        // its announcements would.
        Start(Application.persistentDataPath);   // the next start, at level 2
        ApplyGownEvent(never);
        LoadSplash();
        Click(SplashMenu + "Play");
        EngineHost.Frames(200);
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        // Already shown once at this level, so not again.
        Assert.False(Shown(Home + "WinLevelInfo(Clone)"));
    }

    [Fact]
    public void AfterTheDateTheEventShowsExpired()
    {
        // Expired one second ago, for a player who already met the event.
        HomeWithGownEvent(DateTime.Now.AddSeconds(-1), m => m.SetPlayerGownWinLevelLastEventId("gown-1"));
        Assert.True(Shown(Home + "WinLevelInfo(Clone)"));
        Assert.True(Find(Home + "WinLevelInfo(Clone)/Window/Expired").activeSelf);
        Assert.False(Find(Home + "WinLevelInfo(Clone)/Window/Start").activeSelf);
    }
}
