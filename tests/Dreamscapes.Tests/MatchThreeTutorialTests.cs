// How-to-play pages of the board's pieces, the hammer unlock, the countdown bomb's lose and the way home
// from a level started on its own, through the game's own code.
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;
using Object = UnityEngine.Object;

public class MatchThreeTutorialTests
{
    const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";
    const string HowToPlay = Game + "CanvasGUITutorial(Clone)";
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// A window counts as shown when its Canvas is enabled; its object may stay active while it is
    /// hidden.
    /// </summary>
    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;

    // Level 4's board holds a countdown bomb and a rainbow bomb: the window opens at the last page not seen yet.
    [Fact]
    public void HowToPlayShowsThePagesOfTheBoardsPiecesPausesAndCloseResumes()
    {
        MatchThreeFullTests.PlayFromHome(m => m.SetLevel(LevelNumber("Level 4")), logs);
        var game = SceneContainer.Resolve<GameController>();
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIGame(Clone)/Settings/HowToPlay")));
        EngineHost.Frames(10);
        Assert.True(Shown(HowToPlay));
        // Opening how-to-play pauses the game until Close.
        Assert.Equal(GameState.ON_PAUSE, game.currentGameState);
        Assert.Equal("Rainbow Bomb", TextOf(HowToPlay + "/Window/Name"));
        // Next is hidden on the last page and Prev on the first (checked below), so the pages run
        // Countdown Bomb, then Rainbow Bomb.
        Assert.False(Find(HowToPlay + "/Window/Next").activeSelf);
        Assert.True(EngineHost.Click(Find(HowToPlay + "/Window/Prev")));
        Assert.Equal("Countdown Bomb", TextOf(HowToPlay + "/Window/Name"));
        Assert.StartsWith("Each move takes one from its countdown", TextOf(HowToPlay + "/Window/Description"));
        Assert.False(Find(HowToPlay + "/Window/Prev").activeSelf);
        Assert.True(EngineHost.Click(Find(HowToPlay + "/Window/Next")));
        Assert.Equal("Rainbow Bomb", TextOf(HowToPlay + "/Window/Name"));
        Assert.True(EngineHost.Click(Find(HowToPlay + "/Window/Close")));
        EngineHost.Frames(10);
        Assert.False(Shown(HowToPlay));
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // Without the splash and the loadout (--scene 05-Match-Three): out of moves, the app config's play-on declined, the
    // advice's Close, the loadout's Close lead home, where the main menu checks the offers the splash would have loaded.
    [Fact]
    public void ALevelStartedOnItsOwnIsLostAndItsLoadoutLeadsHome()
    {
        MatchThreeFullTests.PlayOnItsOwn(2, logs);
        // With the rule's progress at 1, the one move below runs out of moves and brings up the
        // play-on offer.
        SceneContainer.Resolve<GameRule>().currentProgress = 1;
        MatchThreeFullTests.OneMove();
        EngineHost.Frames(30);
        Assert.Equal("900", TextOf(Game + "GUIPanelPlayOn(Clone)/Window/PlayOn/Cost"));   // the app config's play-on
        // The windows are closed in this order: the advice window comes after the play-on is
        // declined.
        foreach (var path in new[] { "GUIPanelPlayOn(Clone)/Window/Close", "CanvasGUIAdviceWindow(Clone)/Window/Close" })
        {
            Assert.True(EngineHost.Click(Find(Game + path)));
            EngineHost.Frames(30);
        }
        Assert.True(Shown(Game + "CanvasGUILoadoutBooster(Clone)"));
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUILoadoutBooster(Clone)/Window/Close")));
        // The frames let the game leave the level and load the home scene.
        EngineHost.Frames(300);
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // Level 4's countdown bomb, one move from 0, loses the level after that move.
    [Fact]
    public void Level4sCountdownBombAtZeroLosesTheLevel()
    {
        // Level 4's countdown bomb sits at column 2, row 2. The cast throws if another tile is
        // there.
        var bomb = (ColoredBombTile)MatchThreeFullTests.PlayLevel("Level 4", logs)[2][2].tile;
        var level = bomb.ColoredBombEntityData;
        // The level's entity data and colour are kept. Only the countdown changes, to 1, with col
        // and row matching the bomb's own cell.
        bomb.SetTileEntityData(new ColoredBombTileEntityData { entityData = level.entityData, tileColor = level.tileColor, countDown = 1, col = 2, row = 2 });
        MatchThreeFullTests.OneMove();
        // The state is read straight after the move; the advice window is given 30 frames to
        // appear.
        Assert.Equal(GameState.ON_LOSE, SceneContainer.Resolve<GameController>().currentGameState);
        EngineHost.Frames(30);
        Assert.True(Shown(Game + "CanvasGUIAdviceWindow(Clone)"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // The hammer steps: level 3's gives the first wand (the hammers unlock), level 6's the sceptre, level 7's the urn,
    // and shows the tile to smash with it; it clears that tile (the sceptre its row too, the urn the tiles around it)
    // without a move and ends the tutorial, kept as done.
    [Theory]
    [InlineData("Level 3", "Hammer", "HammerHint", "Here is a wand! Tap it, then the tile to smash.", BoosterType.SHOVEL, 2, 2)]
    [InlineData("Level 6", "HammerStripe", "SceptreHint", "Here is a sceptre! Tap it, then a tile: its whole line goes.", BoosterType.SHOVEL_STRIPE, 0, 2)]
    [InlineData("Level 7", "HammerArea", "UrnHint", "Here is an urn! Tap it, then a tile: the tiles around it go too.", BoosterType.SHOVEL_AREA, 2, 3)]
    public void AHammerStepGivesItsHammerThatClearsTheShownTileWithoutAMove(string level, string hammerName, string hint, string text, BoosterType hammerType, int alsoColumn, int alsoRow)
    {
        MatchThreeFullTests.PlayFromHome(m => m.SetLevel(LevelNumber(level)), logs);
        var hammer = Game + "CanvasGUIGame(Clone)/Hammers/" + hammerName + "/";
        Assert.Equal(text, TextOf("05-Match-Three:CanvasTutorialStep/GraphicsConstant/" + hint + "(Clone)/Text"));
        Assert.True(Find(hammer + "Unlocked").activeSelf);
        Assert.Equal("1", TextOf(hammer + "Amount"));
        var removed = new List<Tile>();
        SceneContainer.Resolve<Fentaza.Dreamscapes.MatchThreeSignal.TileDespawnedSignal>().Listen((tile, by) => removed.Add(tile));
        var board = SceneContainer.Resolve<MatchThreeBoard>();
        // The target is always column 2, row 2: the tile the tutorial step points at.
        var target = board[2][2].tile;
        var also = board[alsoColumn][alsoRow].tile;
        // The moves text is read before the hammer is used, to show that the hammer costs no move.
        var moves = TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves");
        Assert.True(EngineHost.Click(Find(hammer + "Toggle")));
        EngineHost.Touch(Camera.main.WorldToScreenPoint(target.transform.position));
        MatchThreeTests.Settle(SceneContainer.Resolve<GameController>());
        Assert.Contains(target, removed);
        Assert.Contains(also, removed);
        Assert.Equal(moves, TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));
        Assert.False(Find("05-Match-Three:CanvasTutorialStep").activeSelf);
        var project = ProjectContext.Instance.Container;
        // The step and the unlock are kept in the project container, which outlives the
        // match-three scene.
        Assert.True(project.Resolve<PlayerTutorialDataMutator>().IsMatchThreeTutorialDone(level));
        Assert.True(project.Resolve<PlayerBoosterDataMutator>().IsBoosterUnlock(hammerType));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
