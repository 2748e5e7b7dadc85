// Board pieces (colour switcher, gnome, teleporter, clover): each piece's level, played from the home's loadout,
// has the piece on the board and the piece's own code acts after a move.
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;
using static MatchThreeFullTests;

public class MatchThreeSpecialEntitiesTests
{
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// Plays one move through MatchThreeTests.FindSwap on the scene's board, which prefers a swap
    /// making a line of the given colour and otherwise takes the first matching swap it finds, then
    /// hands both cells to Move.
    /// </summary>
    static void OneMove(string colour)
    {
        var (from, to) = MatchThreeTests.FindSwap(SceneContainer.Resolve<MatchThreeBoard>(), colour);
        Move(from, to);
    }

    [Fact]
    public void Level8sColorSwitcherRecoloursItsGridsTileAfterAMove()
    {
        // SetLevel puts the player at level 8 before arriving home, so the level is played from
        // the home's loadout like the other board pieces.
        PlayFromHome(m => m.SetLevel(LevelNumber("Level 8")), logs);
        var switcher = Find("05-Match-Three:Board/Color Switcher").GetComponent<ColorSwitcher>();
        // The board is indexed by column and then row, so this is the grid at column 2, row 2, the
        // one the switcher must sit on.
        var grid = SceneContainer.Resolve<MatchThreeBoard>()[2][2];
        Assert.Equal(grid.transform.position, switcher.transform.position);
        Tile tile = null;
        TileData before = null;
        // The tile and its data are captured when the game enters ON_SPECIAL_EFFECT, before the
        // switcher acts; reading tile.tileData again after the move then shows what the switcher
        // did to that same tile object.
        SceneContainer.Resolve<GameStateSignal>().Listen(state =>
        {
            if (state == GameState.ON_SPECIAL_EFFECT) { tile = grid.tile; before = tile.tileData; }
        });
        OneMove("Blue");
        // A null here means ON_SPECIAL_EFFECT was never reached during the move, so the comparison
        // below would prove nothing.
        Assert.NotNull(before);
        Assert.NotEqual(before, tile.tileData);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level10sTeleporterDropsTheTileOfItsReceiverOnItsSpawnersColumn()
    {
        var board = PlayLevel("Level 10", logs);
        Assert.NotNull(Find("05-Match-Three:Board/Teleporter/Teleport Receiver").GetComponent<TeleportReceiver>());
        // The tile now on column 4, row 4 is the one expected to come out of the teleporter; its
        // column afterwards shows where it landed.
        var received = board[4][4].tile;
        Move(board[0][2], board[1][2]);   // reds in column 0, rows 2-4: the column refills only from the teleporter
        Assert.Equal(0, received.column);
        Assert.Equal(Vector3.one, received.transform.localScale);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level11sCloverReceiverTakesInTheCloverThatFallsOnItsGrid()
    {
        var board = PlayLevel("Level 11", logs);
        Assert.NotNull(Find("05-Match-Three:Board/Clover Receiver").GetComponent<CloverReceiver>());
        // Single throws unless exactly one goal targets "Clover", so the level must carry one such
        // goal.
        Assert.IsType<CloverTile>(board[2][3].tile);
        Move(board[2][4], board[3][4]);   // greens in row 4, columns 0-2: the clover falls on the receiver's grid
        // No grid on the whole board may still hold a CloverTile once the clover has fallen onto
        // the receiver.
        Assert.DoesNotContain(board.SelectMany(c => c), g => g.tile is CloverTile);
        Assert.True(SceneContainer.Resolve<BookKeepingMatchThreeData>().goalProgresses.Single(g => g.goal.dataTarget.dataName == "Clover").IsCompleted);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level9sGnomeIsFreedWhenTheLotusesOverItAreCleared()
    {
        var board = PlayLevel("Level 9", logs);
        var gnome = Find("05-Match-Three:Board/Gnome").GetComponent<Gnome>();
        // The gnome covers two grids, which are expected to be the two lotus grids checked on the
        // next line.
        Assert.Equal(2, gnome.GetGridCount());
        Assert.True(board[1][4].HasDestroyableGridDecoration() && board[2][4].HasDestroyableGridDecoration());
        Move(board[2][4], board[3][4]);   // yellows in row 4, columns 0-2, over both lotuses
        // The gnome's object is gone from the scene once both lotuses over it are cleared.
        Assert.Null(EngineHost.Find("05-Match-Three:Board/Gnome"));
        Assert.True(SceneContainer.Resolve<BookKeepingMatchThreeData>().goalProgresses.Single(g => g.goal.dataTarget.dataName == "Gnome").IsCompleted);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
