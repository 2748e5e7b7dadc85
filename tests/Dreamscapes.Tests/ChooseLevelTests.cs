// The dev setup's Choose Level button -> loading screen -> Choose Level lists the shipped levels; a level's loadout
// plays it, and its win returns to Choose Level.
using System;
using System.IO;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;

public class ChooseLevelTests
{
    const string Scene = "Choose Level:Canvas/";

    /// <summary>
    /// The frame count is required because the steps differ: a scene change here needs 120 or 300
    /// frames, while opening a loadout needs 3.
    /// </summary>
    static void Tap(string path, int frames)
    {
        Assert.True(EngineHost.Click(Find(path)), "nothing took the click on " + path);
        EngineHost.Frames(frames);
    }

    [Fact]
    public void ChooseLevelListsTheShippedLevelsPlaysTheOneChosenAndItsWinReturnsThere()
    {
        // A fresh GUID-named data folder keeps this run apart from saves of other runs.
        GameProcess.Start(Path.Combine(Path.GetTempPath(), "dreamscapes-choose-" + Guid.NewGuid().ToString("N")));
        SceneManager.LoadScene("00-AppDevSetup");
        EngineHost.Frames(3);
        // The 120 frames cover the loading screen before Choose Level becomes the active scene.
        Tap("Canvas/Choose Level", 120);
        Assert.Equal("Choose Level", SceneManager.GetActiveScene().name);
        var levels = Find(Scene + "Levels").transform;
        // One child per shipped level, each named "Level N" with its Text Level label, as checked
        // for level 2.
        Assert.Equal(GameProcess.ShippedLevels.Count, levels.childCount);
        Assert.Equal("Level 2", TextOf(Scene + "Levels/Level 2/Text Level"));

        Tap(Scene + "Levels/Level 2", 3);
        Assert.Equal("Level 2", TextOf(Scene + "CanvasLoadoutBooster/Panel Loadout/Text Level Name"));
        Tap(Scene + "CanvasLoadoutBooster/Panel Loadout/Play", 300);
        Assert.Equal("05-Match-Three", SceneManager.GetActiveScene().name);
        // The level data in the project container names the level that was tapped, so the choice
        // reached the match-three scene.
        Assert.Equal("Level 2", ProjectContext.Instance.Container.Resolve<BookKeepingMatchThreeLoadData>().levelContentData.levelName);

        AudioTests.PlayToTheResult(() => { });
        // After this win, Continue returns to Choose Level instead of the 04-Environment home that
        // the other tests reach.
        Tap("05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/CanvasGUIResult(Clone)/Result/Continue", 300);
        Assert.Equal("Choose Level", SceneManager.GetActiveScene().name);
    }
}
