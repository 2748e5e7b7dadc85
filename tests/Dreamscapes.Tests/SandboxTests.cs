// The makers' sandbox scenes (Config_Patching, Cloud_Save_Test) and an inspector button ([Inspect]) of a scene tool.
using System;
using System.IO;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;

public class SandboxTests
{
    /// <summary>
    /// Each call starts the game again on a new temp folder named by a fresh GUID, then loads the
    /// scene and lets 5 frames run.
    /// </summary>
    static void Open(string scene)
    {
        GameProcess.Start(Path.Combine(Path.GetTempPath(), "dreamscapes-sandbox-" + Guid.NewGuid().ToString("N")));
        SceneManager.LoadScene(scene);
        EngineHost.Frames(5);
    }

    [Fact]
    public void ConfigPatchingShowsThePatchedValuesAndCloudSaveTestLoadsWhatItSaved()
    {
        Open("Config_Patching");
        Assert.Equal("Is App Version OOD: False", TextOf("Canvas/AppVersion"));
        Assert.Equal("Base Coin Per Normal Level: 10", TextOf("Canvas/BaseCoinPerNormalLevel"));

        Open("Cloud_Save_Test");
        // This check runs before any save, on the values the scene starts with.
        Assert.StartsWith("COIN : 1000\nLIFE : 5", TextOf("Canvas/Progress"));
        Assert.True(EngineHost.Click(Find("Canvas/Save Indented")));
        // The save goes under Application.dataPath, into a Resources folder, not into the temp
        // folder given to Open.
        var saved = Path.Combine(Application.dataPath, "@@-SOLLERIO/02-Sandbox/Cloud Save Test/Resources/CloudSaveData/PD.json");
        Assert.Contains("\"Value\": 1000", File.ReadAllText(saved));
        ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>().SetCoin(300);   // played on after the save
        EngineHost.Frames(2);
        // Two frames after the change the progress text shows 300, so the Load below has a change
        // to undo.
        Assert.StartsWith("COIN : 300", TextOf("Canvas/Progress"));
        Assert.True(EngineHost.Click(Find("Canvas/Load")));   // Resources reads the saved file, as Unity loads every Resources folder
        EngineHost.Frames(2);
        Assert.StartsWith("COIN : 1000\nLIFE : 5", TextOf("Canvas/Progress"));
        // The reload reaches PlayerStateData too, not only the text.
        Assert.Equal(1000, (int)ProjectContext.Instance.Container.Resolve<PlayerStateData>().coin.Value);
    }

    [Fact]
    public void TheInspectorsGenerateGridsButtonFillsTheTutorialGridAndClearGridsEmptiesIt()
    {
        Open("05-Match-Three");
        // The button is invoked by object name and method name; the returned string reports what
        // ran.
        Assert.Equal("ran TutorialGridGenerator.GenerateGrids", AdvancedInspector.Inspector.Invoke("TutorialGrid", "GenerateGrids"));
        var grid = Find("TutorialGrid").transform;
        // 81 = 9 rows x 9 columns.
        Assert.Equal(81, grid.childCount);
        Assert.Equal(new Vector3(-4f, 4f, 0f), grid.GetChild(0).position);   // column 0, row 0: the top left of the 9x9
        AdvancedInspector.Inspector.Invoke("TutorialGrid", "ClearGrids");
        // The child count is read again only after one frame has run.
        EngineHost.Frame();
        Assert.Equal(0, grid.childCount);
    }
}
