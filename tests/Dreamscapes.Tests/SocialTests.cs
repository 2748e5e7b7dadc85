// J33 Facebook and friends, J34 cloud save, J35 Google Play: from the splash and the home as the start composes them.
using System;
using System.Collections.Generic;
using System.IO;
using Fentaza.Dreamscapes;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static GameProcess;

public class SocialTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Splash = "02-Splash:UI/UIFramework(Clone)/Splash/Splash-Window-Group/";
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "dreamscapes-social-" + Guid.NewGuid().ToString("N"));
    readonly List<string> logs = new List<string>();

    static void Click(string path)
    {
        Assert.True(EngineHost.Click(Find(path)), "nothing took the click on " + path);
        EngineHost.Frames(20);
    }

    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;
    static string GamerId => PlayerPrefs.GetString("COTCGamerId");
    static int Coins => (int)ProjectContext.Instance.Container.Resolve<PlayerStateData>().coin.Value;
    JObject Gamers => JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "cotc", "gamers.json")));

    // A start of the game on this test's data at the splash (a player past the first level on a new folder).
    void StartSplash()
    {
        bool isNew = !Directory.Exists(dataDir);
        Start(dataDir);
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        if (isNew) ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>().SetLevel(3);
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
    }

    void Play()
    {
        Click(SplashMenu + "Play");
        EngineHost.Frames(200);
    }

    [Fact]
    public void FacebookLinkRewardsOnceThenLogoutAndLoginBringTheLinkedGamerBack()
    {
        StartSplash();
        string anonymous = GamerId;
        int coins = Coins;
        Click(SplashMenu + "Facebook");
        EngineHost.Frames(40);

        Assert.False(Find(SplashMenu + "Facebook").activeInHierarchy);
        Assert.True(Shown(Splash + "Reward(Clone)"));
        Assert.Equal(coins + 100, Coins);
        Assert.Equal(anonymous, GamerId);
        Assert.Equal("facebook", (string)Gamers[anonymous]["network"]);

        Click(Splash + "Reward(Clone)/Window/Continue");
        Play();
        Assert.Equal((coins + 100).ToString(), TextOf(Home + "Header(Clone)/Coin/Count"));

        // Settings -> Facebook -> Yes: logged out, another (anonymous) gamer.
        Click(Home + "Header(Clone)/Settings");
        Click(Home + "Settings(Clone)/Window/Facebook");
        Assert.Equal("Log out of Facebook?", TextOf(Home + "Modal(Clone)/Window/Message"));
        Click(Home + "Modal(Clone)/Window/Yes");
        EngineHost.Frames(20);
        Assert.NotEqual(anonymous, GamerId);

        // Logging in again: the linked gamer, no second reward.
        Click(Home + "Settings(Clone)/Window/Facebook");
        EngineHost.Frames(20);
        Assert.Equal(anonymous, GamerId);
        Assert.Equal(coins + 100, Coins);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
