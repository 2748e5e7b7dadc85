// J40: the music and sound effects the game chooses in a level (jingle, swap and match sounds, win fanfare) and the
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

    static List<string> Playing() => AudioController.GetPlayingAudioObjects().Select(o => o.audioID).ToList();

    [Fact]
    public void ALevelPlaysItsJingleSwapMatchAndWinSoundsThenHomePlaysTheDecorationMusic()
    {
        ArriveHome(m => m.SetLevel(2), new List<string>());
        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        Assert.True(EngineHost.Click(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/Play")));
        var heard = new HashSet<string>();
        for (int f = 0; f < 300; f++) { EngineHost.Frame(); heard.UnionWith(Playing()); }
        Assert.Contains("Jingle Match Three", heard);
        Assert.DoesNotContain("Music Decoration", Playing());

        var container = Object.FindObjectOfType<SceneContext>().Container;
        var game = container.Resolve<GameController>();
        var board = container.Resolve<MatchThreeBoard>();
        var camera = Camera.main;
        for (int move = 0; move < 20 && game.currentGameState == GameState.ON_PLAYER_CHOOSE; move++)
        {
            var (from, to) = MatchThreeTests.FindSwap(board, "Blue");
            EngineHost.Drag(camera.WorldToScreenPoint(from.tile.transform.position), camera.WorldToScreenPoint(to.tile.transform.position));
            for (int f = 0; f < 30; f++) { EngineHost.Frame(); heard.UnionWith(Playing()); }
            MatchThreeTests.Settle(game);
        }
        Assert.DoesNotContain("Jingle Match Three", Playing());   // a jingle plays once
        Assert.Contains("Swap 1", heard);
        Assert.Contains(heard, id => id.StartsWith("Tile Match") || id == "Make Explosive");
        for (int f = 0; f < 40 && game.currentGameState != GameState.ON_WIN; f++) EngineHost.Frames(20);
        Assert.Contains("Win Fanfare", Playing());

        var result = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/CanvasGUIResult(Clone)/Result/";
        EngineHost.Frames(40);
        Assert.True(EngineHost.Click(Find(result + "Continue")));
        EngineHost.Frames(90);
        Assert.Contains("Music Decoration", Playing());
    }
}
