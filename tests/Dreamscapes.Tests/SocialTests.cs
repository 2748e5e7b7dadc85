// Facebook and friends, cloud save, Google Play: from the splash and the home as the start composes them.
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
    /// <summary>
    /// xUnit builds a new instance per test, so each test has its own folder, and every restart
    /// within a test reuses it and keeps its saves.
    /// </summary>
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
    /// <summary>
    /// The cloud's gamers file is parsed again on each access, so it always shows what was last
    /// written.
    /// </summary>
    JObject Gamers => JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "cotc", "gamers.json")));

    // A start of the game on this test's data at the splash (a player past the first level on a new folder).
    bool started;

    void StartSplash(Action<PlayerStateDataMutator> player = null)
    {
        Start(dataDir);
        // A handler is added on every start, so logs gathers lines across the restarts within a
        // test.
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        var mutator = ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>();
        // The assignment inside the condition makes it true only on the first call: level 3 is set
        // on the first start alone, and later starts keep the saved level.
        if (!started && (started = true)) mutator.SetLevel(3);
        // The optional player change runs on every start, after the first-start level.
        player?.Invoke(mutator);
        LoadSplash();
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
        // Linking keeps the anonymous gamer's id and only sets its network to facebook.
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
        // Logging out leaves the device on a new anonymous gamer.
        Assert.NotEqual(anonymous, GamerId);

        // Logging in again: the linked gamer, no second reward.
        Click(Home + "Settings(Clone)/Window/Facebook");
        EngineHost.Frames(20);
        // Logging in again brings back the linked gamer, and the unchanged coins show the
        // first-link reward is given only once.
        Assert.Equal(anonymous, GamerId);
        Assert.Equal(coins + 100, Coins);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // The Facebook stand-in's account of this device: who logs in, and their friends.
    void FacebookAccount(string name, params string[] friends)
    {
        // Ids and tokens are the name with "fb-" or "t-" in front; a friend's id must match the id
        // that friend's scores were posted under, or they don't count as playing.
        var list = new JArray();
        foreach (var friend in friends)
            list.Add(new JObject { ["id"] = "fb-" + friend, ["first_name"] = friend, ["last_name"] = "", ["name"] = friend });
        Directory.CreateDirectory(Path.Combine(dataDir, "facebook"));
        File.WriteAllText(Path.Combine(dataDir, "facebook", "account.json"), new JObject { ["id"] = "fb-" + name, ["name"] = name, ["token"] = "t-" + name, ["friends"] = list }.ToString());
    }

    // Starts at the splash, logs in with Facebook (taking a first-link reward if any) and goes home.
    void LogInAndGoHome()
    {
        StartSplash();
        Click(SplashMenu + "Facebook");
        EngineHost.Frames(40);
        // The reward window only appears on a first link; later logins skip it.
        if (Shown(Splash + "Reward(Clone)")) Click(Splash + "Reward(Clone)/Window/Continue");
        Play();
    }

    void LogOut()
    {
        Click(Home + "Header(Clone)/Settings");
        Click(Home + "Settings(Clone)/Window/Facebook");
        Click(Home + "Modal(Clone)/Window/Yes");
    }

    /// <summary>
    /// Only active rows are returned, in list order, so friends already asked today are left out.
    /// </summary>
    static List<string> FriendsToAsk()
    {
        Click(Home + "Header(Clone)/Life");
        Click(Home + "Lives(Clone)/Window/Ask");
        EngineHost.Frames(20);
        var names = new List<string>();
        foreach (Transform friend in Find(Home + "AskSendLives(Clone)/Window/Friends").transform)
            if (friend.gameObject.activeSelf) names.Add(friend.Find("Name").GetComponent<Text>().text);
        return names;
    }

    // Opens the inbox from the widget; the message shown (asks or lives received).
    static Transform OpenInbox()
    {
        // Returns the first active message and throws when none is shown.
        Click(Home + "Widget(Clone)/Right/WidgetLivesInbox(Clone)");
        EngineHost.Frames(20);
        foreach (Transform message in Find(Home + "LivesInbox(Clone)/Window/Messages").transform)
            if (message.gameObject.activeSelf) return message;
        throw new Exception("no message in the inbox");
    }

    static string Text(Transform message) => message.Find("Text").GetComponent<Text>().text;

    [Fact]
    public void FriendsAskAndSendLivesThroughTheirInboxes()
    {
        FacebookAccount("Xena", "Yann", "Zoe");
        Start(dataDir);
        // Each friend logs in through the cloud directly and posts a level score, which is what
        // lists them as players.
        foreach (var friend in new[] { "fb-Yann", "fb-Zoe" })   // two friends who play too; Zoe has cleared level 7
            new CotcSdk.Cloud().Login(CotcSdk.LoginNetwork.Facebook, friend, "t").Done(g => g.Scores.Post(friend == "fb-Zoe" ? 7 : 2, "level"));
        LogInAndGoHome();

        // Xena asks Yann for a life: Yann leaves the list for the day.
        Assert.Equal(new[] { "Zoe", "Yann" }, FriendsToAsk());   // the best level first
        // The first row is the friend with the best level, 7.
        Assert.Equal("Level 7", TextOf(Home + "AskSendLives(Clone)/Window/Friends/Friend(Clone)/Level"));
        foreach (Transform friend in Find(Home + "AskSendLives(Clone)/Window/Friends").transform)
            if (friend.Find("Name").GetComponent<Text>().text == "Yann") Assert.True(EngineHost.Click(friend.gameObject));
        Click(Home + "AskSendLives(Clone)/Window/AskSend");
        Assert.False(Shown(Home + "AskSendLives(Clone)"));
        // After being asked, that friend leaves the list.
        Assert.Equal(new[] { "Zoe" }, FriendsToAsk());
        LogOut();

        // Yann, on this device: the ask is in the inbox; he sends a life back.
        FacebookAccount("Yann", "Xena");
        LogInAndGoHome();
        var ask = OpenInbox();
        Assert.Equal("Xena asks you for a life.", Text(ask));
        Assert.True(EngineHost.Click(ask.Find("SendLives/Send").gameObject));
        EngineHost.Frames(20);
        LogOut();

        // Xena again, after a restart: Yann still asked today; his life is in the inbox: at full lives Accept says so and
        // keeps it, after a life is lost it adds the life.
        FacebookAccount("Xena", "Yann", "Zoe");
        LogInAndGoHome();
        // The ask made earlier today still holds after the restart.
        Assert.Equal(new[] { "Zoe" }, FriendsToAsk());
        Click(Home + "AskSendLives(Clone)/Window/Close");
        var life = OpenInbox();
        Assert.Equal("Yann sent you a life.", Text(life));
        Click(Home + "LivesInbox(Clone)/Window/Messages/Message(Clone)/ReceiveLives/Accept");
        // At full lives, Accept only shows this modal and keeps the message, so the same message
        // can be accepted later.
        Assert.Equal("Your lives are full!", TextOf(Home + "Modal(Clone)/Window/Message"));
        Click(Home + "Modal(Clone)/Window/Close");
        // One life is lost, so Accept should add exactly one.
        ProjectContext.Instance.Container.Resolve<LifeSystem>().DecreaseLife();
        int lives = (int)ProjectContext.Instance.Container.Resolve<LifeSystem>().CurrentLife().Value;
        Assert.True(EngineHost.Click(life.Find("ReceiveLives/Accept").gameObject));
        EngineHost.Frames(20);
        Assert.Equal(lives + 1, (int)ProjectContext.Instance.Container.Resolve<LifeSystem>().CurrentLife().Value);
        Assert.True(Shown(Home + "Reward(Clone)"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    int CloudCoins(string gamerId)
    {
        // The cloud save is stored as a JSON string inside the gamer's entry, so it is parsed a
        // second time.
        var stored = JObject.Parse((string)Gamers[gamerId]["vfs"]["CloudSave"]["value"]);
        return (int)stored["playerStateData"]["coin"]["Value"];
    }

    // The linked gamer logs out, plays on (coins change) and logs in again: the sync window compares both saves.
    void PlayLoggedOutThenLogIn(int coins)
    {
        LogOut();
        ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>().SetCoin(coins);
        Click(Home + "Settings(Clone)/Window/Facebook");
        EngineHost.Frames(20);
        Assert.True(Shown(Home + "CloudSync(Clone)"));
    }

    [Fact]
    public void CloudSaveConflictKeepsLocalOrLoadsTheCloudWithTheCode()
    {
        LogInAndGoHome();
        string linked = GamerId;
        PlayLoggedOutThenLogIn(500);
        Assert.Equal(linked, GamerId);
        // The sync window shows the linked gamer's cloud coins beside the local coins set while
        // logged out.
        Assert.Equal("1100", TextOf(Home + "CloudSync(Clone)/Window/Cloud/Coins"));
        Assert.Equal("500", TextOf(Home + "CloudSync(Clone)/Window/Local/Coins"));

        // Keep local: the linked gamer's cloud copy is the local data.
        Click(Home + "CloudSync(Clone)/Window/Local/Load");
        Assert.False(Shown(Home + "CloudSync(Clone)"));
        // Keeping local overwrites the linked gamer's cloud copy with the local 500.
        Assert.Equal(500, CloudCoins(linked));

        // Load the cloud: a wrong code fails, its Close is back at the sync window; the right code reloads the splash.
        PlayLoggedOutThenLogIn(700);
        void LoadCloud(string code)
        {
            Click(Home + "CloudSync(Clone)/Window/Cloud/Load");
            Click(Home + "ConfirmLoad(Clone)/Window/Code");
            Assert.True(EngineHost.Type(code));
            Click(Home + "ConfirmLoad(Clone)/Window/OK");
        }
        // A wrong code loads nothing: the coins stay at 700 and the sync window is still shown.
        LoadCloud("SOLERIO");
        Assert.Equal("Wrong code: the cloud save was not loaded.", TextOf(Home + "Modal(Clone)/Window/Message"));
        Click(Home + "Modal(Clone)/Window/Close");
        Assert.Equal(700, Coins);
        Assert.True(Shown(Home + "CloudSync(Clone)"));
        // The right code loads the cloud copy written by Keep local, so the coins return to 500.
        LoadCloud("SOLLERIO");
        EngineHost.Frames(150);
        Assert.Equal(500, Coins);
        Assert.False(Shown(Splash + "CloudSync(Clone)"));

        // A plain restart: no sync window.
        StartSplash();
        Assert.False(Shown(Splash + "CloudSync(Clone)"));
        Assert.Equal(linked, GamerId);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void GooglePlaySignOutIsKeptForTheNextStart()
    {
        const string Button = Home + "Settings(Clone)/Window/GooglePlay/";
        StartSplash();
        Play();
        Click(Home + "Header(Clone)/Settings");
        Assert.True(Find(Button + "SignedIn").activeSelf);
        Click(Button);
        Assert.False(Find(Button + "SignedIn").activeSelf);

        // A returning player's start must not sign in to Google Play on its own.
        StartSplash(returning => returning.SetIsFirstTime(false));   // as the disclaimer scene sets it
        Assert.False(ProjectContext.Instance.Container.Resolve<AppStoreServices>().IsSignedIn);
        Play();
        Click(Home + "Header(Clone)/Settings");
        Assert.True(Find(Button + "SignedOut").activeSelf);
        Click(Button);
        Assert.True(Find(Button + "SignedIn").activeSelf);
        Assert.True(ProjectContext.Instance.Container.Resolve<AppStoreServices>().IsSignedIn);
    }

    [Fact]
    public void WithoutFriendsWhoPlayNothingToAskAndTheInboxIsEmpty()
    {
        FacebookAccount("Xena", "Yann");   // Yann has never played
        LogInAndGoHome();
        // A friend with no posted score is not offered for asking.
        Assert.Empty(FriendsToAsk());
        Assert.Equal("Connect with friends to ask them for lives.", TextOf(Home + "AskSendLives(Clone)/Window/AskInfo"));
        Click(Home + "AskSendLives(Clone)/Window/OK");
        Click(Home + "Widget(Clone)/Right/WidgetLivesInbox(Clone)");
        Assert.Equal("Your inbox is empty.", TextOf(Home + "Modal(Clone)/Window/Message"));
    }
}
