// The shared Modal window: the back button at home asks to quit in it; No goes back to the home, Yes quits.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameProcess;

public class ModalTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Modal = Home + "Modal(Clone)";
    readonly List<string> logs = new List<string>();

    [Fact]
    public void BackButtonAtHomeAsksToQuitInTheModal()
    {
        // Arrives home at level 3 with the log list handed in, which the last assert checks for
        // errors and exceptions.
        ArriveHome(m => m.SetLevel(3), logs);
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Frames(15);
        Assert.True(Find(Modal).GetComponent<Canvas>().enabled);
        Assert.Equal("Do you want to quit the game?", TextOf(Modal + "/Window/Message"));

        Assert.True(EngineHost.Click(Find(Modal + "/Window/No")));
        EngineHost.Frames(15);
        Assert.False(Find(Modal).GetComponent<Canvas>().enabled);
        // No only hides the modal; the engine host must not have recorded a quit request.
        Assert.False(EngineHost.QuitRequested);

        // A second Escape opens the same modal again, this time answered with Yes.
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Frames(15);
        Assert.True(EngineHost.Click(Find(Modal + "/Window/Yes")));
        Assert.True(EngineHost.QuitRequested);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
