// The debugger turned on in the dev setup scene; its panel (SROptions through the cheat mediator) at home.
using System;
using System.Collections.Generic;
using System.IO;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;

public class CheatTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Panel = "SRDebugger/Panel/";

    /// <summary>
    /// Asserts that the click landed and names the path if it didn't, then advances the given
    /// number of frames (3 by default) so the panel can react before the next step.
    /// </summary>
    static void Tap(string path, int frames = 3)
    {
        Assert.True(EngineHost.Click(Find(path)), "nothing took the click on " + path);
        EngineHost.Frames(frames);
    }

    /// <summary>
    /// Taps the named field under the panel's Cheat Variables group to focus it, then types the
    /// value; the Cheat button tapped next uses it, so 250 entered here adds 250 coins.
    /// </summary>
    static void Enter(string field, string value)
    {
        Tap(Panel + "Cheat Variables/" + field);
        Assert.True(EngineHost.Type(value));
    }

    [Fact]
    public void DebuggerOnInTheDevSetupAddsCoinsAndSetsTheLevelAtHome()
    {
        var logs = new List<string>();
        // Each run gets a new data folder under the temp path, named by a fresh GUID, so saves
        // from other runs stay out.
        GameProcess.Start(Path.Combine(Path.GetTempPath(), "dreamscapes-cheat-" + Guid.NewGuid().ToString("N")));
        // Each message is stored as its type plus text, e.g. "Exception: …", which is the prefix
        // the last assertion checks.
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        var player = ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>();
        // Level 2 and 100 coins are set before the setup scene loads: 100 plus the 250 entered
        // below gives the asserted 350.
        player.SetLevel(2);
        player.SetCoin(100);
        SceneManager.LoadScene("00-AppDevSetup");
        EngineHost.Frames(3);
        // Takes the development path, whose splash Play brings the home up within 200 frames with
        // the debugger trigger present.
        Tap("Canvas/Development");
        LoadSplash();
        Tap(SplashMenu + "Play", 200);

        Tap("SRDebugger/Trigger");
        Enter("Coin", "250");
        Tap(Panel + "Cheat/Add Coin");
        Assert.Equal("350", TextOf(Home + "Header(Clone)/Coin/Count"));
        Enter("Level", "3");
        Tap(Panel + "Cheat/Set Level");
        Assert.Equal(3, ProjectContext.Instance.Container.Resolve<PlayerLevelProgressSystem>().GetLevelValue());
        SceneManager.LoadScene("04-Environment");   // the footer shows the level when the home comes up
        EngineHost.Frames(60);
        Assert.Equal("3", TextOf(Home + "Footer(Clone)/Level/Number"));
        Tap(Panel + "Close");
        // Once closed, the panel object can no longer be found.
        Assert.Null(EngineHost.Find("SRDebugger/Panel"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
