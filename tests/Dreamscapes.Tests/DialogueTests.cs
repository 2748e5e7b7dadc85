// Story dialogue: a new player arrives home, taps through the first dialogue or skips it, and the first-level dialogue leads into level 1.
using System;
using System.Collections.Generic;
using System.IO;
using Fentaza.Dreamscapes;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static GameProcess;

/// <summary>
/// xUnit builds a new instance per test and calls Dispose after it, so the handler on the static
/// loading event never outlives the test.
/// </summary>
public class DialogueTests : IDisposable
{
    const string Splash = "02-Splash:UI/UIFramework(Clone)/Splash/Splash-Window-Group/";
    const string Dialogue = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/Dialogue(Clone)/";
    readonly List<string> loadingTargets = new List<string>();
    readonly List<string> logs = new List<string>();
    /// <summary>
    /// The delegate is kept in a field so the same instance can be removed in Dispose.
    /// </summary>
    readonly Action<string, string> onLoadingStart;

    public DialogueTests()
    {
        // Only each load's target scene is recorded. The assertions compare this whole list in
        // order.
        onLoadingStart = (from, to) => loadingTargets.Add(to);
        SceneLoaderWrapper.eventOnLoadingStart += onLoadingStart;
    }

    public void Dispose() => SceneLoaderWrapper.eventOnLoadingStart -= onLoadingStart;

    static void Tap(string path, int frames = 15)
    {
        Assert.True(EngineHost.Click(Find(path)), "nothing took the click on " + path);
        EngineHost.Frames(frames);
    }

    [Fact]
    public void NewPlayerTapsThroughTheFirstDialogueSkipsOnAndTheFirstLevelDialogueLeadsToLevelOne()
    {
        // A fresh temp folder and no player setup make this a brand-new player.
        GameProcess.Start(Path.Combine(Path.GetTempPath(), "dreamscapes-dialogue-" + Guid.NewGuid().ToString("N")));
        // Each entry starts with the LogType name, so the final check matches Error and Exception
        // logs.
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        Tap(Splash + "SplashMainMenu(Clone)/Window/Play", 60);
        Tap(Splash + "IntroCutscene(Clone)/Skip", 1);
        // This waits up to 600 frames for typing to begin. The pattern also holds when Find
        // returns null or the text is null or empty, so the loop keeps waiting until the dialogue
        // exists and has text.
        for (int i = 0; i < 600 && EngineHost.Find(Dialogue + "Line/Text")?.GetComponent<Text>().text is not { Length: > 0 }; i++) EngineHost.Frame();
        // Ten more frames let part of the line appear while it is still typing, which the prefix
        // check below depends on.
        EngineHost.Frames(10);

        // A00-D00-00: the fairy speaks first, her line still typing.
        const string first = "Welcome home! I knew you would come.";
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        Assert.True(Find(Dialogue).GetComponent<Canvas>().enabled);
        Assert.Equal("Fairy", TextOf(Dialogue + "NamePlate1/Name"));
        // Reads the Spine animation playing on track 0 of the first portrait.
        Assert.Equal("happy", Find(Dialogue + "Portrait1/Actor(Clone)").GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).animation.name);
        var typed = TextOf(Dialogue + "Line/Text");
        Assert.True(typed.Length > 0 && typed.Length < first.Length && first.StartsWith(typed), typed);

        Tap(Dialogue + "Line");   // the whole line at once
        Assert.Equal(first, TextOf(Dialogue + "Line/Text"));
        Tap(Dialogue + "Line");   // the next line, Amelia's, starts typing
        Assert.False(Find(Dialogue + "NamePlate1").activeSelf);
        Assert.Equal("Amelia", TextOf(Dialogue + "NamePlate2/Name"));
        Assert.StartsWith("Oh", TextOf(Dialogue + "Line/Text"));

        Tap(Dialogue + "Skip");   // the rest of A00-D00-00 skipped: A01-D01-01 begins
        Assert.True(Find(Dialogue).GetComponent<Canvas>().enabled);
        Assert.False(Find(Dialogue + "NewTask").GetComponent<Canvas>().enabled);   // no quest was introduced
        Assert.Equal("Amelia", TextOf(Dialogue + "NamePlate1/Name"));
        Assert.StartsWith("Wh", TextOf(Dialogue + "Line/Text"));
        // Skipping the dialogue starts no scene load; only the earlier load into 04-Environment is
        // listed.
        Assert.Equal(new[] { "04-Environment" }, loadingTargets);

        // Each of the two remaining lines takes two taps: one to finish its typing and one to
        // advance. The last advance starts the level load.
        for (int line = 0; line < 2; line++) { Tap(Dialogue + "Line"); Tap(Dialogue + "Line"); }
        Assert.Equal(new[] { "04-Environment", "05-Match-Three" }, loadingTargets);
        // The level's load data is already set when the load starts, before the scene has changed.
        Assert.Equal("Level 1", ProjectContext.Instance.Container.Resolve<BookKeepingMatchThreeLoadData>().currentLoadoutData.levelGoalModel.levelContentData.levelName);
        EngineHost.Frames(200);
        Assert.Equal("05-Match-Three", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
