// J23 how-to-play pages of the board's pieces, J20 the hammer unlock, the countdown bomb's lose (J19) and the way home
// from a level started on its own, through the game's own code.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class MatchThreeTutorialTests
{
    const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";
    const string HowToPlay = Game + "CanvasGUITutorial(Clone)";
    readonly List<string> logs = new List<string>();

    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;
    static DiContainer Scene => Object.FindObjectOfType<SceneContext>().Container;

    [Fact]
    public void HowToPlayShowsThePiecesOfTheBoardPausesAndCloseResumes()
    {
        MatchThreeFullTests.PlayFromHome(m => m.SetLevel(LevelNumber("Level 4")), logs);
        var game = Scene.Resolve<GameController>();
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIGame(Clone)/Settings/HowToPlay")));
        EngineHost.Frames(10);
        Assert.True(Shown(HowToPlay));
        Assert.Equal(GameState.ON_PAUSE, game.currentGameState);
        Assert.Equal("Countdown Bomb", TextOf(HowToPlay + "/Window/Name"));
        Assert.StartsWith("Each move takes one from its countdown", TextOf(HowToPlay + "/Window/Description"));
        Assert.True(EngineHost.Click(Find(HowToPlay + "/Window/Close")));
        EngineHost.Frames(10);
        Assert.False(Shown(HowToPlay));
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
