// Initial load, update required, intro for a new player, back button: the 02-Splash scene as the start composes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Fentaza.Dreamscapes;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static GameProcess;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its own
/// data folder and its own handler on the static loading event.
/// </summary>
public class SplashTests : IDisposable
{
    const string Windows = "02-Splash:UI/UIFramework(Clone)/Splash/Splash-Window-Group/";
    const string MainMenu = Windows + "SplashMainMenu(Clone)/Window/";
    /// <summary>
    /// The N format adds the GUID as 32 hex digits without hyphens, so no two instances share a
    /// folder and the saves of one test never reach another.
    /// </summary>
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "dreamscapes-splash-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Collects the target scene of every loading start during the test, in order; tests compare
    /// the whole list, so an extra load also fails.
    /// </summary>
    readonly List<string> loadingTargets = new List<string>();
    /// <summary>
    /// Kept in a field so Dispose removes the very delegate that was added; a fresh lambda there
    /// would not match, and the static event would keep calling into a finished test.
    /// </summary>
    readonly Action<string, string> onLoadingStart;

    public SplashTests()
    {
        Directory.CreateDirectory(dataDir);
        onLoadingStart = (from, to) => loadingTargets.Add(to);
        SceneLoaderWrapper.eventOnLoadingStart += onLoadingStart;
    }

    public void Dispose()
    {
        SceneLoaderWrapper.eventOnLoadingStart -= onLoadingStart;
    }

    /// <summary>
    /// The process starts on the data folder first, then the hook runs before the scene loads, so
    /// what it sets (a sceneLoaded handler, the player's level, the environment) is in place when
    /// the splash starts; a fixed 150 frames then run rather than a wait on a condition.
    /// </summary>
    void StartSplash(Action beforeLoad = null)
    {
        GameProcess.Start(dataDir);
        beforeLoad?.Invoke();
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
    }

    /// <summary>
    /// Visibility is read from the window's Canvas enabled flag, not from the object's active
    /// state, so a hidden window must still be found and must carry a Canvas.
    /// </summary>
    static bool Shown(string window) => Find(Windows + window).GetComponent<Canvas>().enabled;
    static void Click(string path)
    {
        Assert.True(EngineHost.Click(Find(path)), "nothing took the click on " + path);
        // Fifteen frames after each click let the UI react before the next assertion.
        EngineHost.Frames(15);
    }

    [Fact]
    public void InitialLoadFillsTheBarThenPlayIsEnabled()
    {
        var bar = new List<float>();   // the values the loading bar is bound to, from the scene's first frame on
        // Subscribing inside sceneLoaded reaches the splash's own SceneContext as soon as it
        // exists, so the bar's values from the first frame are recorded; subscribed after
        // StartSplash, the list would miss the values between 0 and 1 that the next assertions
        // need.
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> watch = (scene, mode) =>
            UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<BookKeepingSplashData>().splashLoadingValue.Subscribe(bar.Add);
        StartSplash(() => SceneManager.sceneLoaded += watch);
        // Removed at once, since sceneLoaded is static and would otherwise fire on later scene
        // loads.
        SceneManager.sceneLoaded -= watch;

        Assert.Contains(bar, v => v > 0f && v < 1f);
        Assert.Equal(1f, bar[bar.Count - 1]);
        Assert.Equal(1f, Find(MainMenu + "LoadingBar").GetComponent<Slider>().value);
        Assert.Equal("1.0.0-1.0.0-P", TextOf(MainMenu + "ClientVersion"));   // config version - app version - environment
        Assert.True(Find(MainMenu + "Play").GetComponent<Button>().interactable);
        Assert.False(Shown("SplashModal(Clone)"));
        Assert.False(Shown("UpdateRequired(Clone)"));
        var levels = ProjectContext.Instance.Container.Resolve<BookKeepingLoadData>().levelDataManifestContainer;   // the config's level list
        Assert.True(ProjectContext.Instance.Container.Resolve<LevelConfigManager>().LevelDataExists(levels[0].levelID));   // level 1 saved from Resources
    }

    [Fact]
    public void DamagedSaveOpensTheModalWithItsChoices()
    {
        // Written before the process starts, so the splash meets this content under the GameLevel
        // save name when it loads saves.
        File.WriteAllText(Path.Combine(dataDir, "GameLevel"), "damaged{");
        StartSplash();

        Assert.True(Shown("SplashModal(Clone)"));
        Assert.Equal("A saved file was damaged and has been reset. (S-002)", TextOf(Windows + "SplashModal(Clone)/Message"));   // the code once
        Assert.Equal("Report", TextOf(Windows + "SplashModal(Clone)/Buttons/ButtonNo(Clone)/Text"));
        Assert.Equal("Continue", TextOf(Windows + "SplashModal(Clone)/Buttons/ButtonYes(Clone)/Text"));

        Click(Windows + "SplashModal(Clone)/Buttons/ButtonYes(Clone)");
        Assert.False(Shown("SplashModal(Clone)"));
        Assert.True(Find(MainMenu + "Play").GetComponent<Button>().interactable);
    }

    // The remote config (Unity RemoteSettings "appConfigURL", kept in the data folder) names a newer app version.
    void ServeRemoteConfig(string liveAppVersion, string clientCompatibilityVersion)
    {
        // The bundled appConfig is the base, so every other field stays as shipped and only the
        // config version and the two app versions change. The tests pair them with outcomes: live
        // 1.1.0 with compatibility 1.0.0 shows the window with Later, while 2.0.0 with 2.0.0 hides
        // Later.
        var config = JObject.Parse(Resources.Load<TextAsset>("Global Settings/appConfig").text);
        config["ver"]["configVersion"] = "1.0.1";
        config["ver"]["liveAppVersion"] = liveAppVersion;
        config["ver"]["clientCompatibilityVersion"] = clientCompatibilityVersion;
        var file = Path.Combine(dataDir, "server-appConfig.json");
        File.WriteAllText(file, config.ToString());
        // Uri.AbsoluteUri turns the absolute temp path into a file URI, so appConfigURL leads to
        // the file written just above.
        File.WriteAllText(Path.Combine(dataDir, "RemoteSettings.json"), new JObject { ["appConfigURL"] = new Uri(file).AbsoluteUri }.ToString());
    }

    // As the dev-setup scene's Production button does.
    static void UseProductionEnvironment()
    {
        // Built with new instead of resolved, so Inject fills its injected members from the
        // project container before SetToProduction runs.
        var manager = new AppEnvironmentManager();
        ProjectContext.Instance.Container.Inject(manager);
        manager.SetToProduction();
    }

    [Fact]
    public void OptionalUpdateCanBeSkippedThenPlayIsEnabled()
    {
        ServeRemoteConfig("1.1.0", "1.0.0");
        StartSplash(UseProductionEnvironment);

        Assert.True(Shown("UpdateRequired(Clone)"));
        Assert.False(Find(MainMenu + "Play").GetComponent<Button>().interactable);
        Click(Windows + "UpdateRequired(Clone)/Later");
        EngineHost.Frames(60);
        Assert.False(Shown("UpdateRequired(Clone)"));
        Assert.True(Find(MainMenu + "Play").GetComponent<Button>().interactable);
    }

    [Fact]
    public void MandatoryUpdateOffersOnlyTheUpdate()
    {
        ServeRemoteConfig("2.0.0", "2.0.0");
        StartSplash(UseProductionEnvironment);

        Assert.True(Shown("UpdateRequired(Clone)"));
        Assert.True(Find(Windows + "UpdateRequired(Clone)/Update").activeInHierarchy);
        Assert.False(Find(Windows + "UpdateRequired(Clone)/Later").activeInHierarchy);
    }

    [Fact]
    public void NewPlayerWatchesTheIntroThenHomeIsRequested()
    {
        StartSplash();
        Click(MainMenu + "Play");
        EngineHost.Frames(60);

        Assert.True(Shown("IntroCutscene(Clone)"));
        Assert.False(Shown("SplashMainMenu(Clone)"));
        Click(Windows + "IntroCutscene(Clone)/Next");   // the first page's text at once
        Assert.Equal("Long ago, this valley was the most beautiful place in the land.", TextOf(Windows + "IntroCutscene(Clone)/Dialogue"));
        Click(Windows + "IntroCutscene(Clone)/Next");   // done with it: the next text starts typing
        Assert.StartsWith("Then", TextOf(Windows + "IntroCutscene(Clone)/Dialogue"));
        // Paging through the intro starts no scene load; only Skip does.
        Assert.Empty(loadingTargets);

        Click(Windows + "IntroCutscene(Clone)/Skip");
        Assert.Equal(new[] { "04-Environment" }, loadingTargets);
    }

    [Fact]
    public void ReturningPlayerGoesFromPlayStraightToHome()
    {
        // The level is set in the hook, before the splash loads, so the splash meets a player
        // already at level 5.
        StartSplash(() => ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>().SetLevel(5));
        Click(MainMenu + "Play");
        EngineHost.Frames(60);

        Assert.Equal(new[] { "04-Environment" }, loadingTargets);   // no intro on the way
    }

    [Fact]
    public void BackButtonAsksToQuitCancelStaysOkQuits()
    {
        StartSplash();
        // Unity reports the Android back button as KeyCode.Escape.
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Frames(15);
        Assert.True(Shown("SplashQuit(Clone)"));

        Click(Windows + "SplashQuit(Clone)/Cancel");
        Assert.False(Shown("SplashQuit(Clone)"));
        Assert.False(EngineHost.QuitRequested);

        EngineHost.Key(KeyCode.Escape);
        EngineHost.Frames(15);
        Click(Windows + "SplashQuit(Clone)/Ok");
        Assert.True(EngineHost.QuitRequested);
    }
}
