// Board pieces played from the home's loadout: the four-coloured box and the coloured tile (a piece lost to a match
// of its colour beside it), the +moves piece, the way-out grid; and a TIME_ATTACK level (the time limit).
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class MatchThreeColourAndRuleTests
{
    /// <summary>
    /// Scene-qualified path prefix of the game window, used by Find and TextOf.
    /// </summary>
    const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/CanvasGUIGame(Clone)/";
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// Resolved on each use, so it always reads the board of the scene now loaded.
    /// </summary>
    static MatchThreeBoard Board => SceneContainer.Resolve<MatchThreeBoard>();

    // Plays the level and swaps two of its fixed tiles: the red of (0, 2) into (1, 2) makes a red column beside (2, 2).
    Tile PlayRedMatchBeside(string level)
    {
        MatchThreeFullTests.PlayLevel(level, logs);
        // Read before the move, because the grid may hold another tile afterwards.
        var piece = Board[2][2].tile;
        MatchThreeFullTests.Move(Board[0][2], Board[1][2]);
        return piece;
    }

    [Fact]
    public void Level16sFourColouredBoxLosesTheSideOfAMatchOfItsColour()
    {
        var box = PlayRedMatchBeside("Level 16");
        Assert.IsType<TileFourColoredBox>(box);
        // Find returns null once the box has dropped that side.
        Assert.Null(box.transform.Find("Left"));   // red, matched on its left
        Assert.NotNull(box.transform.Find("Right"));
        Assert.True(box.IsAlive);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level17sColouredTileLosesTheColourMatchedBesideIt()
    {
        var tile = PlayRedMatchBeside("Level 17");
        Assert.IsType<ColoredTile>(tile);
        Assert.Null(tile.transform.Find("Red"));
        Assert.NotNull(tile.transform.Find("Blue"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level18sPlusMovesPieceAddsItsFiveMovesWhenAMatchBesideItClearsIt()
    {
        var plus = PlayRedMatchBeside("Level 18");
        // The +moves piece is a tile that carries a RuleLimitManipulator.
        Assert.NotNull(plus.GetComponent<RuleLimitManipulator>());
        Assert.False(plus.IsAlive);
        Assert.Equal("24", TextOf(Game + "Top/Moves"));   // 20, one move, +5
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level19sWayOutTakesTheTreasureThatFallsOntoIt()
    {
        MatchThreeFullTests.PlayLevel("Level 19", logs);
        Assert.IsType<WayoutGrid>(Board[2][4]);
        MatchThreeFullTests.Move(Board[2][3], Board[3][3]);   // the red clears below the treasure
        // The way-out grid holds no tile after taking the treasure.
        Assert.Null(Board[2][4].tile);
        Assert.Equal("Treasure", Board[2][2].tile.tileData.dataName);   // the second fell to where the first was
        Assert.Equal("1", TextOf(Game + "Top/Goals/Goal(Clone)/Left"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level20sTimeAttackShowsItsTimeRunningFromTheFirstMoveToALoseAtZero()
    {
        MatchThreeFullTests.PlayLevel("Level 20", logs);
        Assert.Equal("Time", TextOf(Game + "Top/MovesCaption"));
        Assert.Equal("Time", Find(Game + "Top/RuleType").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // 60 frames of idling. The timer starts only with the first move, so it still reads 1:00.
        EngineHost.Frames(60);
        Assert.Equal("1:00", TextOf(Game + "Top/Moves"));   // not before the first move
        var (from, to) = MatchThreeTests.FindSwap(Board, "Blue");
        MatchThreeFullTests.Swap(from, to);
        // 30 frames stand for a second in these waits, so this is 20 seconds. The pattern allows
        // 0:10 to 0:49 around the expected 0:40.
        EngineHost.Frames(30 * 20);
        Assert.Matches(@"^0:[1-4]\d$", TextOf(Game + "Top/Moves"));   // about 0:40
        // 45 seconds more, 65 in all, runs the minute out.
        EngineHost.Frames(30 * 45);   // past 0: the out-of-moves window offers play-on (one offer, not one a frame)
        Assert.Equal("0:00", TextOf(Game + "Top/Moves"));
        const string PlayOn = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/GUIPanelPlayOn(Clone)";
        Assert.True(Find(PlayOn).GetComponent<Canvas>().enabled);
        // A single lose counted shows that the window was offered once and not on every frame.
        Assert.Equal(1, SceneContainer.Resolve<BookKeepingMatchThreeData>().loseCount);
        // Closing the offer declines play-on, which leaves the level lost.
        Assert.True(EngineHost.Click(Find(PlayOn + "/Window/Close")));
        EngineHost.Frames(30);
        Assert.True(SceneContainer.Resolve<LoseSystem>().IsLost);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
