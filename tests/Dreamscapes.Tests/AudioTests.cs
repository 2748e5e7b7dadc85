// The music and sound effects the game chooses in a level (jingle, swap and match sounds, win fanfare) and the
// decoration music at home after the win, as the audio toolkit's play state (what the player's dump lists).
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class AudioTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";

    /// <summary>
    /// A snapshot of the audio IDs playing right now. A sound that starts and ends between two
    /// snapshots is missed, which is why callers sample every frame.
    /// </summary>
    static List<string> Playing() => AudioController.GetPlayingAudioObjects().Select(o => o.audioID).ToList();

    [Fact]
    public void ALevelPlaysItsJingleSwapMatchAndWinSoundsThenHomePlaysTheDecorationMusic()
    {
        ArriveHome(m => m.SetLevel(2), new List<string>());
        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        Assert.True(EngineHost.Click(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/Play")));
        var heard = new HashSet<string>();
        // The jingle can end before any single check, so the playing set of every frame of the
        // load is gathered.
        for (int f = 0; f < 300; f++) { EngineHost.Frame(); heard.UnionWith(Playing()); }
        Assert.Contains("Jingle Match Three", heard);
        Assert.DoesNotContain("Music Decoration", Playing());

        PlayToTheResult(() => heard.UnionWith(Playing()));
        // This checks Playing(), not heard: the jingle was heard, but by the result it has
        // stopped.
        Assert.DoesNotContain("Jingle Match Three", Playing());   // a jingle plays once
        Assert.Contains("Swap 1", heard);
        // Either sound counts, since a swap may make a line or a bomb.
        Assert.Contains(heard, id => id.StartsWith("Tile Match") || id == "Make Explosive");   // a line, or a bomb made
        Assert.Contains("Win Fanfare", heard);

        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIResult(Clone)/Result/Continue")));
        EngineHost.Frames(300);
        Assert.Contains("Music Decoration", Playing());
    }

    [Fact]
    public void ThePlayerWalkingAtHomePlaysTheFootstepsOfTheGround()
    {
        ArriveHome(DecorateTests.Finished(0, 0, "A01-D01-01"), new List<string>());
        var heard = new HashSet<string>();
        // 360 frames of the player walking at home gather the footsteps.
        for (int f = 0; f < 360; f++) { EngineHost.Frame(); heard.UnionWith(Playing()); }
        Assert.Contains("Footstep", heard);
    }

    const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";

    // In a level that waits for the player: its goal all but done, swaps of the goal's colour finish it, the sugar rush
    // is skipped and the result comes up; eachFrame runs after every frame of it.
    internal static void PlayToTheResult(System.Action eachFrame)
    {
        // The level's bindings sit in the scene's container, looked up at call time so they belong
        // to the current match-three scene.
        var container = Object.FindObjectOfType<SceneContext>().Container;
        var game = container.Resolve<GameController>();
        var goal = container.Resolve<BookKeepingMatchThreeData>().goalProgresses[0];
        // Three short of the target, so a few swaps of the goal's colour finish it. At most 5
        // moves are tried.
        goal.SetProgress(goal.Target - 3);
        var skip = Find(Game + "CanvasGUIGame(Clone)/TapToSkip");
        // TapToSkip appears once the goal is done, which ends the moves early.
        for (int move = 0; move < 5 && !skip.activeInHierarchy; move++)
        {
            var (from, to) = MatchThreeTests.FindSwap(container.Resolve<MatchThreeBoard>(), goal.goal.dataTarget.dataName);
            EngineHost.Drag(Camera.main.WorldToScreenPoint(from.tile.transform.position), Camera.main.WorldToScreenPoint(to.tile.transform.position));
            // After each drag, at least 30 frames pass so the swap leaves ON_PLAYER_CHOOSE. The
            // wait then runs until the board waits for the player again or skip shows, capped at
            // 400 frames.
            for (int f = 0; f < 400 && !skip.activeInHierarchy && (f < 30 || game.currentGameState != GameState.ON_PLAYER_CHOOSE); f++) { EngineHost.Frame(); eachFrame(); }
        }
        EngineHost.Frames(60);   // some bombs of the sugar rush
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIGame(Clone)/TapToSkip/Skip")));
        // Up to 600 frames for ON_WIN, then 60 more so the win's sounds and the result window get
        // going.
        for (int f = 0; f < 600 && game.currentGameState != GameState.ON_WIN; f++) { EngineHost.Frame(); eachFrame(); }
        for (int f = 0; f < 60; f++) { EngineHost.Frame(); eachFrame(); }
    }
}
