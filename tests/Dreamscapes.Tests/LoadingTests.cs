// Changing scene through the 03-Loading screen with a random tip (SceneLoaderWrapper, LoadingViewController, TipsSystem, AsyncSceneLoader).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class LoadingTests
{
    const string Origin = "Loading-Test-Origin";
    readonly List<string> logs = new List<string>();

    public LoadingTests()
    {
        EngineHost.RegisterScene(Origin, () =>
        {
            new GameObject("SceneContext").AddComponent<SceneContext>();
            new GameObject("Origin Marker");
        });
        GameProcess.Start(Path.Combine(Path.GetTempPath(), "dreamscapes-loading-" + Guid.NewGuid().ToString("N")));
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        SceneManager.LoadScene(Origin);
        EngineHost.Frames(2);
    }

    static ZenjectSceneLoader Loader() => UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ZenjectSceneLoader>();

    [Fact]
    public void LoadingScreenShowsATipThenTheTargetReplacesThePreviousScene()
    {
        // The scene registry is reached by reflection: the static, non-public Builders field of
        // UnityEngine.Scenes in EngineHost's assembly maps each scene name to its builder. The
        // real 04-Environment builder is saved so the finally block can put it back.
        var scenes = typeof(EngineHost).Assembly.GetType("UnityEngine.Scenes");
        var builders = (Dictionary<string, Action>)scenes.GetField("Builders", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        builders.TryGetValue("04-Environment", out var realHome);
        // The home scene is swapped for a builder that makes only a marker. The transition then
        // lands on a scene whose arrival is checked by one object.
        EngineHost.RegisterScene("04-Environment", () => new GameObject("Home Marker"));
        try
        {
            // finished counts raises of the static eventOnLoadingFinish. Both calls to
            // LoadLoadingScreenToScene must still end in exactly one raise.
            int finished = 0;
            Action onFinish = () => finished++;
            SceneLoaderWrapper.eventOnLoadingFinish += onFinish;
            var loader = Loader();
            SceneLoaderWrapper.LoadLoadingScreenToScene("04-Environment", loader);
            SceneLoaderWrapper.LoadLoadingScreenToScene("Choose Level", loader);   // a second transition meanwhile is ignored
            // Three frames are enough for the loading screen to be up while the origin scene is
            // still loaded.
            EngineHost.Frames(3);

            // The tips file is read with each line trimmed and blank lines dropped. The one tip
            // shown must equal one of the remaining lines.
            var tipTexts = File.ReadAllLines(Path.Combine(EngineHost.ResourcesDir, "Loading", "Tips.txt")).Select(l => l.Trim()).Where(l => l.Length > 0);
            var slot = EngineHost.Find("Loading Canvas/Tips Slot");
            Assert.Equal(1, slot.transform.childCount);
            Assert.Contains(slot.GetComponentInChildren<Text>().text, tipTexts);
            Assert.NotNull(EngineHost.Find("Origin Marker"));

            // After 60 more frames the origin marker is gone, and the target is both active and
            // built.
            EngineHost.Frames(60);
            Assert.Null(EngineHost.Find("Origin Marker"));
            Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
            Assert.NotNull(EngineHost.Find("Home Marker"));
            Assert.Equal(1, finished);
            // The handler is taken off because the event is static and would otherwise outlive
            // this test's instance.
            SceneLoaderWrapper.eventOnLoadingFinish -= onFinish;

            // The loading canvas clears itself later than the target arrives. Only after a further
            // 120 frames is it gone and a single scene remains.
            EngineHost.Frames(120);
            Assert.Null(EngineHost.Find("Loading Canvas"));
            Assert.Equal(1, SceneManager.sceneCount);
            Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
        }
        finally
        {
            // If there was a real builder, it is put back. If there was none, both the builder
            // entry and the name in the static BuildOrder list are removed.
            if (realHome != null) builders["04-Environment"] = realHome;
            else
            {
                builders.Remove("04-Environment");
                ((List<string>)scenes.GetField("BuildOrder", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Remove("04-Environment");
            }
        }
    }

    [Fact]
    public void UnrecognisedTargetIsRefusedAndThePreviousSceneStays()
    {
        // "Nowhere" is not a scene name the wrapper accepts. Ninety frames give a refused request
        // time to show any loading screen it would wrongly leave behind.
        SceneLoaderWrapper.LoadLoadingScreenToScene("Nowhere", Loader());
        EngineHost.Frames(90);

        // A refusal is seen only through its log line. The origin scene must stay active, with no
        // canvas and no extra scene loaded.
        Assert.Contains(logs, l => l.Contains("Scene name Nowhere is not allowed"));
        Assert.Equal(Origin, SceneManager.GetActiveScene().name);
        Assert.NotNull(EngineHost.Find("Origin Marker"));
        Assert.Null(EngineHost.Find("Loading Canvas"));
        Assert.Equal(1, SceneManager.sceneCount);
    }
}
