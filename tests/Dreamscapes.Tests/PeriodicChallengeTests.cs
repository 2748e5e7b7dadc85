// The periodic challenge: its window at home, its menu (06) with the checkpoints, the event loadout, event levels in 07
// (a win back to 06 with the milestone's coins, a loss through the event lose window), expiry.
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;

public class PeriodicChallengeTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Menu = "06-Periodic-Challenge-Menu:UI/UIFramework(Clone)/PeriodicChallenge/PeriodicChallenge-Window-Group/";
    const string Event = "07-Match-Three-Event:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";
    readonly List<string> logs = new List<string>();

    static PeriodicChallengeSystem Challenges => ProjectContext.Instance.Container.Resolve<PeriodicChallengeSystem>();
    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;
    static void Click(string path) { Assert.True(EngineHost.Click(Find(path)), path); EngineHost.Frames(2); }

    // A player at level 5 with 100 coins starts the game on Staging on 12/12/2026, whose announcements (served by the
    // content server stand-in) hold the challenge pc-winter (levels Event-1, Event-2, the second gives 50 coins); its
    // banner was downloaded before.
    void HomeOnServedChallengeDay(ContentServer server)
    {
        GameProcess.Start(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dreamscapes-pc-" + Guid.NewGuid().ToString("N")));
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg + (type == LogType.Exception ? stack : ""));
        SceneManager.LoadScene("00-AppDevSetup");
        EngineHost.Frames(2);
        Click("Canvas/Staging");
        server.PointGameAtIt();
        foreach (var (field, value) in new[] { ("Date", "12"), ("Month", "12"), ("Year", "2026") }) { Click("Canvas/" + field); Assert.True(EngineHost.Type(value)); }
        Click("Canvas/Submit");
        var player = ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>();
        player.SetLevel(5);
        player.SetCoin(100);
        SeenLocalAnnouncements();
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "http---localhost-8080-dreamscapes-staging-images-pc-winter.png"), new byte[0]);
        LoadSplash();
        Click(SplashMenu + "Play");
        EngineHost.Frames(200);
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
    }

    // The same challenge applied as the announcements apply it, for a player who has come home.
    void HomeWithChallenge()
    {
        ArriveHome(m => m.SetLevel(5), logs);
        var announcement = new Announcement(System.IO.File.ReadAllText(System.IO.Path.Combine(ContentServer.Root, "dreamscapes/staging/announcements/pc-winter.json")));
        Challenges.AddPeriodicChallengeData((PeriodicChallengeActionData)announcement.GetAction().actionData);
        var load = ProjectContext.Instance.Container.Resolve<BookKeepingLoadData>();
        load.AddPeriodicChallengeWidget(announcement);
        load.RefreshWidget();
        foreach (var level in new[] { "Event-1", "Event-2" })   // its levels and banner, downloaded before
            new LevelConfigManager().SaveLevelData(level, System.IO.File.ReadAllText(System.IO.Path.Combine(ContentServer.Root, "dreamscapes/staging/levels/" + level + ".json")));
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "http---localhost-8080-dreamscapes-staging-images-pc-winter.png"), new byte[0]);
        EngineHost.Frames(2);
    }

    // From the challenge's widget at home to its window, Let's go, and its menu in 06.
    static void GoToTheChallengesMenu()
    {
        Click(Home + "Widget(Clone)/Right/WidgetEvent(Clone)");
        EngineHost.Frames(10);
        var window = Home + "PeriodicChallenge(Clone)/Window/";
        Assert.True(Shown(Home + "PeriodicChallenge(Clone)"));
        Assert.EndsWith("h", TextOf(window + "Timer/Text"));
        Assert.True(Find(window + "Start").activeSelf);
        Click(window + "LetsGo");
        EngineHost.Frames(200);
        Assert.Equal("06-Periodic-Challenge-Menu", SceneManager.GetActiveScene().name);
    }

    // The menu's Play -> the event loadout (the challenge's progress) -> Play -> the level in 07.
    static DiContainer PlayTheNextEventLevel(float progress)
    {
        Click(Menu + "PeriodicChallengeMenu(Clone)/Play");
        EngineHost.Frames(15);
        var loadout = Menu + "CanvasGUILoadoutBooster(Clone)/Window/";
        Assert.True(Shown(Menu + "CanvasGUILoadoutBooster(Clone)"));
        Assert.Equal(progress, Find(loadout + "Progress").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Equal("Level " + (progress + 1), TextOf(loadout + "Title"));   // the challenge's level
        Click(loadout + "Play");
        EngineHost.Frames(300);
        Assert.Equal("07-Match-Three-Event", SceneManager.GetActiveScene().name);
        return UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
    }

    static float MenuProgress => Find(Menu + "PeriodicChallengeMenu(Clone)/Progress").GetComponent<UnityEngine.UI.Slider>().value;

    [Fact]
    public void ServedChallengeFromItsWidgetToAnEventLevelWhoseWinReturnsToItsMenuWithTheMilestoneCoins_FinishedShowsAtHome()
    {
        using var server = new ContentServer();
        HomeOnServedChallengeDay(server);
        Assert.Contains("/dreamscapes/staging/levels/Event-2.json", server.Requested);   // its levels, fetched
        ProjectContext.Instance.Container.Resolve<PlayerLevelProgressSystem>().SetLevel("pc-winter", 2);   // Event-1 won before
        GoToTheChallengesMenu();
        Assert.Equal(1f, MenuProgress);
        Assert.Equal(1, Find(Menu + "PeriodicChallengeMenu(Clone)/Progress/CheckPoints").transform.childCount);   // Event-2's reward

        var container = PlayTheNextEventLevel(progress: 1f);
        Assert.Equal("Event-2", container.Resolve<LevelData>().LevelName);
        container.Resolve<WinSystem>().OnSuccess();   // the goals are reached
        EngineHost.Frames(400);
        int winnings = container.Resolve<BookKeepingMatchThreeData>().collectedCoin.Value;
        Click(Event + "CanvasGUIResult(Clone)/Result/Continue");
        EngineHost.Frames(200);

        Assert.Equal("06-Periodic-Challenge-Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(2f, MenuProgress);
        Assert.Equal((100 + winnings + 50).ToString(), TextOf(Menu + "Header(Clone)/Coin/Count"));

        // That was its last level: Back leads home, where its window says it is finished.
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Frames(300);
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        Assert.True(Shown(Home + "PeriodicChallenge(Clone)"));
        Assert.True(Find(Home + "PeriodicChallenge(Clone)/Window/Finished").activeSelf);
        Assert.False(Find(Home + "PeriodicChallenge(Clone)/Window/LetsGo").activeSelf);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ArrivingInTheMenuWithNoTriesLeftShowsTheLivesWindow_CloseReturnsToTheMenu()
    {
        HomeWithChallenge();
        ProjectContext.Instance.Container.Resolve<LifeSystem>().CurrentLife("pc-winter").Value = 0;
        GoToTheChallengesMenu();
        Assert.True(Shown(Menu + "Lives(Clone)"));
        // The menu's initiator is bound as the scene's own.
        Assert.Same(UnityEngine.Object.FindObjectOfType<PeriodicChallengeMenuIniator>(), SceneContainer.Resolve<PeriodicChallengeMenuIniator>());
        Click(Menu + "Lives(Clone)/Window/Close");
        EngineHost.Frames(10);
        Assert.False(Shown(Menu + "Lives(Clone)"));
        Assert.True(Shown(Menu + "PeriodicChallengeMenu(Clone)"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ALostEventLevelShowsTheEventLoseWindowAndReturnsToTheMenu_ExpiryShowsItsModalAndReturnsHome()
    {
        HomeWithChallenge();
        GoToTheChallengesMenu();
        var container = PlayTheNextEventLevel(progress: 0f);
        Assert.Equal("Event-1", container.Resolve<LevelData>().LevelName);
        container.Resolve<LoseSystem>().Execute();   // out of moves: the play-on offer
        EngineHost.Frames(10);
        Click(Event + "GUIPanelPlayOn(Clone)/Window/Close");   // declined: the event asks to confirm, showing the tries
        EngineHost.Frames(10);
        Assert.True(Shown(Event + "CanvasGUIConfirmPlayOnEvent(Clone)"));
        Assert.Equal(3, Find(Event + "CanvasGUIConfirmPlayOnEvent(Clone)/Window/Tries").transform.childCount);
        Click(Event + "CanvasGUIConfirmPlayOnEvent(Clone)/Window/Close");   // give up
        EngineHost.Frames(10);
        Assert.True(Shown(Event + "CanvasGUILoseEvent(Clone)"));
        Assert.Equal(0f, Find(Event + "CanvasGUILoseEvent(Clone)/Window/Progress").GetComponent<UnityEngine.UI.Slider>().value);
        EngineHost.Frames(300);
        Click(Event + "CanvasGUILoseEvent(Clone)/Window/Continue");
        EngineHost.Frames(200);
        Assert.Equal("06-Periodic-Challenge-Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(0f, MenuProgress);
        Assert.Equal(2, (int)ProjectContext.Instance.Container.Resolve<LifeSystem>().CurrentLife("pc-winter").Value);   // a try spent

        // The challenge's time runs out while its menu is open: the modal, then home, where its window shows it expired.
        Challenges.CurrentPeriodicChallengeData.expiryDate = DateTime.Now;
        EngineHost.Frames(10);
        var modal = Menu + "Modal(Clone)/Window/";
        Assert.Equal("This challenge has ended.", TextOf(modal + "Message"));
        Click(modal + "Close");
        EngineHost.Frames(200);
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        Assert.True(Shown(Home + "PeriodicChallenge(Clone)"));
        Assert.True(Find(Home + "PeriodicChallenge(Clone)/Window/Expired").activeSelf);
        Assert.False(Find(Home + "PeriodicChallenge(Clone)/Window/LetsGo").activeSelf);
        Click(Home + "PeriodicChallenge(Clone)/Window/OK");
        EngineHost.Frames(10);
        Assert.Null(EngineHost.Find(Home + "Widget(Clone)/Right/WidgetEvent(Clone)"));   // its widget gone
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
