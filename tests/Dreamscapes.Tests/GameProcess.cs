// The tests share one process: each start of the game here begins as a new process would, with the statics of the game
// and of UniRx that outlive EngineHost.Start (the loading flow's, the tip cache, the "application is quitting" flags)
// set back to their first values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CotcSdk;
using Fentaza.Auth.Cotc;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

public static class GameProcess
{
    /// <summary>
    /// The statics reset below are both public and private, so the lookups take both visibilities.
    /// </summary>
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Start(string dataDir)
    {
        // The loading flow keeps its scene names in statics that outlive EngineHost.Start, so a
        // test would otherwise begin mid-way through the previous test's transition.
        foreach (var name in new[] { "targetLoadingSceneName", "previousSceneName", "toLoadSceneName" })
            typeof(SceneLoaderWrapper).GetField(name, Statics).SetValue(null, string.Empty);
        SceneLoaderWrapper.isLoading = false;
        typeof(TipsSystem).GetField("tipsObjects", Statics).SetValue(null, null);
        typeof(UniRx.MainThreadDispatcher).GetField("isQuitting", Statics).SetValue(null, false);
        // Each closed Singleton<T> has its own applicationIsQuitting field, so every one found in
        // the game assembly is reset. Open generic bases are skipped because they have no storage
        // to set.
        foreach (var type in typeof(SceneLoaderWrapper).Assembly.GetTypes())
            for (var b = type.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition() == typeof(Fentaza.Singleton<>))
                    b.GetField("applicationIsQuitting", Statics).SetValue(null, false);
        // A Facebook login or init left by an earlier test would carry into this one.
        typeof(Facebook.Unity.AccessToken).GetProperty("CurrentAccessToken").SetValue(null, null);
        typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
        // The resets come first so the game starts on first values.
        EngineHost.Start(dataDir);
    }

    public const string SplashMenu = "02-Splash:UI/UIFramework(Clone)/Splash/Splash-Window-Group/SplashMainMenu(Clone)/Window/";

    public static GameObject Find(string path) => EngineHost.Find(path) ?? throw new Exception("nothing at " + path);
    public static string TextOf(string path) => Find(path).GetComponent<Text>().text;
    public static DiContainer SceneContainer => UnityEngine.Object.FindObjectOfType<SceneContext>().Container;   // the active scene's

    // The shipped levels (the default app config's level list) and a level's number in it.
    public static List<LevelDataManifestModel> ShippedLevels => new LocalConfigManager().LoadDefaultConfigObject().levels;
    /// <summary>
    /// FindIndex gives -1 when the level is absent, so 0 means not shipped. Otherwise the number
    /// starts at 1: the first entry is level 1.
    /// </summary>
    public static int LevelNumber(string levelID) => ShippedLevels.FindIndex(l => l.levelID == levelID) + 1;

    // The announcements shipped with the game (Resources "Announcement Local Data") were closed before, as by a returning player.
    public static void SeenLocalAnnouncements()
    {
        foreach (var local in Resources.LoadAll<TextAsset>("Announcement Local Data"))
            ProjectContext.Instance.Container.Resolve<PlayerDataManager>().SaveLocalAnnouncementEncountered(new LocalAnnouncement(local.text).GetId());
    }

    // Today's daily reward was claimed before, as by a returning player back the same day: when the game logs in, its CotC
    // batch claims the day on the (stand-in) server, so the splash's claim finds nothing and no DailyReward window is queued.
    static void ClaimDailyRewardOnLogIn(Gamer gamer, bool isResumeSession)
    {
        var dailyReward = new CotcDailyReward();
        dailyReward.Init(gamer);
        dailyReward.ClaimDailyReward();
    }

    // The splash loads (150 frames), today's daily reward claimed before unless 'dailyRewardClaimed' is false.
    public static void LoadSplash(bool dailyRewardClaimed = true)
    {
        // The handler is removed in finally, so a later LoadSplash(false), or a splash that
        // throws, does not still claim.
        if (dailyRewardClaimed) CotcService.OnLoggedIn += ClaimDailyRewardOnLogIn;
        try
        {
            SceneManager.LoadScene("02-Splash");
            EngineHost.Frames(150);
        }
        finally { CotcService.OnLoggedIn -= ClaimDailyRewardOnLogIn; }
    }

    // A returning player (made by 'player' on a new data folder) presses Play on the splash and waits out the loading
    // screen; what the game logs goes into 'logs'. Unless 'dailyRewardClaimed' is false, today's daily reward was claimed.
    public static void ArriveHome(Action<PlayerStateDataMutator> player, List<string> logs, bool dailyRewardClaimed = true)
    {
        // A new folder every time, so no test sees another test's saved player.
        Start(Path.Combine(Path.GetTempPath(), "dreamscapes-" + Guid.NewGuid().ToString("N")));
        // The log handler is attached before 'player' runs, so the setup's errors count as well.
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        player(ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>());
        // This runs before the splash, so no local announcement window is queued on arrival.
        SeenLocalAnnouncements();
        LoadSplash(dailyRewardClaimed);
        Assert.True(EngineHost.Click(Find(SplashMenu + "Play")));
        EngineHost.Frames(200);
    }
}
