// J26 the periodic challenge: its window at home, its menu (06) with the checkpoints, the event loadout, event levels in 07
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

    // An announced challenge of three levels; the second gives 50 coins.
    static string Challenge(DateTime start, DateTime expiry) => @"{ ""id"": ""pc-1"", ""action"": { ""type"": ""PERIODIC_CHALLENGE"", ""data"": {
        ""periodicChallengeData"": { ""configData"": { ""periodicChallengeId"": ""pc-1"", ""maxTryCountAmount"": 3 },
            ""levelRewardData"": [ { ""levelID"": ""Level 1"" }, { ""levelID"": ""Level 2"", ""rewards"": [ { ""rewardType"": ""COIN"", ""amount"": 50 } ] }, { ""levelID"": ""Level 3"" } ] },
        ""startImageURL"": ""pc-start.png"", ""endImageURL"": ""pc-end.png"", ""expiryImageURL"": ""pc-expired.png"",
        ""startDate"": """ + start.ToString("s") + @""", ""expiryDate"": """ + expiry.ToString("s") + @""" } } }";

    static PeriodicChallengeSystem Challenges => ProjectContext.Instance.Container.Resolve<PeriodicChallengeSystem>();
    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;

    // A player at level 5 with 100 coins comes home while the challenge runs, at its level 'level'; the challenge is
    // applied as the announcements apply it.
    void HomeWithChallenge(int level, DateTime expiry)
    {
        ArriveHome(m => { m.SetLevel(5); m.SetCoin(100); }, logs);
        var announcement = new Announcement(Challenge(DateTime.Now.AddDays(-1), expiry));
        Challenges.AddPeriodicChallengeData((PeriodicChallengeActionData)announcement.GetAction().actionData);
        ProjectContext.Instance.Container.Resolve<BookKeepingLoadData>().AddPeriodicChallengeWidget(announcement);
        ProjectContext.Instance.Container.Resolve<PlayerLevelProgressSystem>().SetLevel("pc-1", level);
        foreach (var banner in new[] { "pc-start.png", "pc-end.png", "pc-expired.png" })   // downloaded before
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, banner), new byte[0]);
        // its widget
        Challenges.SetCurrentPeriodicChallengeData("pc-1");
        UnityEngine.Object.FindObjectOfType<UIEvent>().TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.PeriodicChallengeMenu);
        EngineHost.Frames(10);
    }

    [Fact]
    public void LetsGoLeadsToTheMenuItsLoadoutPlaysInTheEventSceneAndAWinReturnsWithTheMilestoneCoins()
    {
        HomeWithChallenge(level: 2, DateTime.Now.AddDays(2));
        var window = Home + "PeriodicChallenge(Clone)/Window/";
        Assert.True(Shown(Home + "PeriodicChallenge(Clone)"));
        Assert.StartsWith("1d", TextOf(window + "Timer/Text"));
        Assert.True(Find(window + "Start").activeSelf);
        Assert.True(EngineHost.Click(Find(window + "LetsGo")));
        EngineHost.Frames(200);

        Assert.Equal("06-Periodic-Challenge-Menu", SceneManager.GetActiveScene().name);
        var bar = Find(Menu + "PeriodicChallengeMenu(Clone)/Progress");
        Assert.Equal(1f, bar.GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Equal(1, bar.transform.Find("CheckPoints").childCount);   // the one level with a reward
        Assert.True(EngineHost.Click(Find(Menu + "PeriodicChallengeMenu(Clone)/Play")));
        EngineHost.Frames(15);
        var loadout = Menu + "CanvasGUILoadoutBooster(Clone)/Window/";
        Assert.True(Shown(Menu + "CanvasGUILoadoutBooster(Clone)"));
        Assert.Equal(1f, Find(loadout + "Progress").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.True(EngineHost.Click(Find(loadout + "Play")));
        EngineHost.Frames(300);

        Assert.Equal("07-Match-Three-Event", SceneManager.GetActiveScene().name);
        var container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        Assert.Equal("Level 2", container.Resolve<LevelData>().LevelName);
        Assert.Equal("2", TextOf(Event + "CanvasGUIGame(Clone)/Top/Level"));
        container.Resolve<WinSystem>().OnSuccess();   // the goals are reached
        EngineHost.Frames(400);
        int winnings = container.Resolve<BookKeepingMatchThreeData>().collectedCoin.Value;
        Assert.True(EngineHost.Click(Find(Event + "CanvasGUIResult(Clone)/Result/Continue")));
        EngineHost.Frames(200);

        Assert.Equal("06-Periodic-Challenge-Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(2f, Find(Menu + "PeriodicChallengeMenu(Clone)/Progress").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Equal((100 + winnings + 50).ToString(), TextOf(Menu + "Header(Clone)/Coin/Count"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
