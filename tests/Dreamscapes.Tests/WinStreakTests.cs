// The win streak: the loadout's buff, a level that starts with the reached tier's reward, the tier window after a win,
// a loss that breaks the streak.
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;

public class WinStreakTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";
    readonly List<string> logs = new List<string>();

    // The event: one win in a row gives 3 more moves, two give a stripe bomb.
    const string Event = @"{ ""id"": ""streak-1"", ""action"": { ""type"": ""WIN_STREAK_REWARD"", ""data"": {
        ""winStreakData"": [ { ""winStreakCount"": 1, ""rewards"": [ { ""rewardType"": ""ADD_MOVE"", ""amount"": 3 } ] },
                             { ""winStreakCount"": 2, ""rewards"": [ { ""rewardType"": ""EXPLOSIVE_STRIPE"", ""amount"": 1 } ] } ],
        ""startDate"": ""2026-01-01T00:00:00"", ""expiryDate"": ""2099-01-01T00:00:00"" } } }";

    static T Resolve<T>() => ProjectContext.Instance.Container.Resolve<T>();
    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;
    /// <summary>
    /// Read through the ProjectContext, so it is still valid after a scene change.
    /// </summary>
    static int Streak => (int)Resolve<PlayerStateData>().playerWinStreakResetableCount.Value;

    // A player at level 2, having won one level in a row, comes home with the event applied as the announcements apply it.
    void HomeWithWinStreak() => ArriveHome(m =>
    {
        m.SetLevel(2);
        var announcement = new Announcement(Event);
        var load = Resolve<BookKeepingLoadData>();
        // The id, data and widget are set before RefreshWinStreak, which works from them.
        load.currentBloomTheFlowerWinStreakId = announcement.GetId();
        load.bloomTheFlowerWinStreakData = (WinStreakRewardActionData)announcement.GetAction().actionData;
        load.AddWinStreakWidget(announcement);
        Resolve<GlobalWinStreakRewardSystem>().RefreshWinStreak();
        // One win in a row, so the first tier's 3 moves apply to the next level.
        m.SetWinStreakResetableCount(1);
    }, logs);

    // The footer's level -> the loadout with the streak's flower -> Play -> 05.
    DiContainer PlayFromTheLoadout()
    {
        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        // The flower in the loadout shows the streak buff is applied.
        Assert.True(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/WinStreakBuff/WinStreakBuffIcon(Clone)/Flower").activeSelf);
        Assert.True(EngineHost.Click(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/Play")));
        EngineHost.Frames(300);
        Assert.Equal("05-Match-Three", SceneManager.GetActiveScene().name);
        return UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
    }

    [Fact]
    public void TheReachedTiersRewardStartsTheLevel_AWinShowsTheNextTier_ALossBreaksTheStreak()
    {
        HomeWithWinStreak();
        Assert.True(EngineHost.Click(Find(Home + "Widget(Clone)/Left/WidgetWinStreak(Clone)")));   // its widget: the tiers
        EngineHost.Frames(10);
        Assert.True(Shown(Home + "WinStreak(Clone)"));
        Assert.True(Find(Home + "WinStreak(Clone)/Window/Tiers").transform.GetChild(0).Find("Flower").gameObject.activeSelf);
        Assert.True(EngineHost.Click(Find(Home + "WinStreak(Clone)/Window/Close")));
        EngineHost.Frames(10);
        var container = PlayFromTheLoadout();
        Assert.Equal("23", TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));   // level 2's 20 moves and the tier's 3
        container.Resolve<WinSystem>().OnSuccess();   // the goals are reached
        EngineHost.Frames(400);
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIResult(Clone)/Result/Continue")));
        EngineHost.Frames(300);

        // The win raised the streak from 1 to 2.
        Assert.Equal(2, Streak);
        var window = Home + "WinStreak(Clone)/";
        Assert.True(Shown(window));
        var tiers = Find(window + "Window/Tiers").transform;
        // One child per tier in the event: two.
        Assert.Equal(2, tiers.childCount);
        Assert.True(tiers.GetChild(1).Find("Flower").gameObject.activeSelf);   // the second tier in bloom, with its stripe bomb
        Assert.Equal(1, tiers.GetChild(1).Find("Rewards").childCount);
        Assert.True(EngineHost.Click(Find(window + "Window/Play")));   // its Play opens the loadout
        EngineHost.Frames(15);
        Assert.True(Shown(Home + "CanvasGUILoadoutBooster(Clone)"));
        Assert.True(EngineHost.Click(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/Play")));
        EngineHost.Frames(300);

        // A new match scene has a new container. The earlier one belonged to the level just won.
        container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        // Exactly one stripe tile: the second tier's single EXPLOSIVE_STRIPE.
        Assert.Single(container.Resolve<MatchThreeBoard>().SelectMany(c => c), g => g.tile != null && g.tile is StripeExplosiveTile);
        // Giving up counts as a loss and sets the streak back to 0.
        container.Resolve<QuitSystem>().QuitSurrender();   // the player gives up: the streak is broken
        EngineHost.Frames(30);
        Assert.Equal(0, Streak);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
