// Board pieces, each placed by its shipped level (water stream, multi-layer tile, tile decoration, producer) and
// played from the home's loadout: one move shows the piece's own behaviour.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

/// <summary>
/// Each test plays one shipped level through MatchThreeFullTests.PlayLevel, makes one swap with
/// MatchThreeFullTests.Move, which waits until the board settles, and then reads the piece's state;
/// boards are indexed [column][row].
/// </summary>
public class MatchThreeBoardPiecesTests
{
    /// <summary>
    /// Handed to PlayLevel to gather the game's log lines; every test ends by requiring that none
    /// of them starts with "Exception".
    /// </summary>
    readonly List<string> logs = new List<string>();

    [Fact]
    public void Level13sMultiLayerTileLosesALayerToAMatchBesideIt()
    {
        var board = MatchThreeFullTests.PlayLevel("Level 13", logs);
        // Assert.IsType both checks that the cell holds a multi-layer tile and returns it typed,
        // so its Hp and sprite can be read; the level starts it at three layers.
        var tile = Assert.IsType<MultiLayerTileEntityBehaviour>(board[2][4].tile);
        Assert.Equal("Multi Layer Tile 3", tile.spriteRenderer.sprite.name);
        MatchThreeFullTests.Move(board[2][2], board[2][3]);   // a line of reds above it
        // One match beside it removes exactly one layer, 3 to 2, and the sprite name follows the
        // remaining count.
        Assert.Equal(2, tile.Hp);
        Assert.Equal("Multi Layer Tile 2", tile.spriteRenderer.sprite.name);
        // The same object still fills the cell: losing a layer neither replaces the tile nor lets
        // it fall.
        Assert.Same(tile, board[2][4].tile);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level14sTileDecorationLosesALayerWhenItsTileMatchesAndTheTileStays()
    {
        var board = MatchThreeFullTests.PlayLevel("Level 14", logs);
        var tile = board[1][3].tile;
        // The decoration is a child object of the tile; its Front sprite shows how many decoration
        // layers remain.
        var front = tile.transform.Find("TileDecoration(Clone)/Front").GetComponent<SpriteRenderer>();
        Assert.Equal("Tile Decoration 2", front.sprite.name);
        // While decorated, the tile cannot be swapped, yet a match can still pass through it.
        Assert.False(tile.IsMoveable());
        MatchThreeFullTests.Move(board[2][2], board[2][3]);   // a line of reds through it
        Assert.Equal("Tile Decoration 1", front.sprite.name);
        // The decoration loses a layer, 2 to 1, but the tile under it stays in place and alive.
        Assert.Same(tile, board[1][3].tile);
        Assert.True(tile.IsAlive);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level15sFilledProducersGiveTheirCherryWithTheirLastLayer()
    {
        var board = MatchThreeFullTests.PlayLevel("Level 15", logs);
        var one = Assert.IsType<TileProducerEntityBehaviour>(board[1][4].tile);
        var two = Assert.IsType<TileProducerEntityBehaviour>(board[3][4].tile);
        // The producer at column 1 starts filled, as its enabled produced sprite shows; the one at
        // column 3 is not checked here.
        Assert.True(one.producedSprite.enabled);
        // The first goal's progress object, kept so that its count can be read after the move.
        var cherries = SceneContainer.Resolve<BookKeepingMatchThreeData>().goalProgresses[0];
        MatchThreeFullTests.Move(board[2][2], board[2][3]);   // a line of reds above both
        // The filled producer's last layer goes with this match, so it dies and its cherry brings
        // the goal to 1.
        Assert.False(one.IsAlive);
        Assert.Equal(1, cherries.progress);
        // The other producer only loses a layer, ends at Hp 1 with the matching sprite, and stays
        // in its cell.
        Assert.Equal(1, two.Hp);
        Assert.Equal("Pancake 1", two.spriteRenderer.sprite.name);
        Assert.Same(two, board[3][4].tile);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // Level 15 as a downloaded level with random producers of two kinds, a waffle between the two pancakes, and one
    // cherry to collect: each kind fills one of its own.
    [Fact]
    public void RandomProducersOfTwoKindsEachFillOneOfTheirOwn()
    {
        // The shipped level's JSON is edited in memory and then saved under the same name as a
        // downloaded level.
        var level = JObject.Parse(Resources.Load<TextAsset>("Data/Hashed-Levels/Level 15").text);
        level["ToMatchTileIds"]["Cherry"] = 1;
        var cells = level["TilePropertiesArray"];
        foreach (var column in new[] { 1, 3 }) cells[column][4]["TileEntityData"]["fillType"] = "RANDOM";
        // DeepClone gives column 2 its own copy of column 1's producer data, so renaming it to
        // Waffle leaves column 1 a Pancake producer.
        cells[2][4]["TileEntityData"] = cells[1][4]["TileEntityData"].DeepClone();
        cells[2][4]["TileEntityData"]["entityData"]["dataName"] = "Waffle";
        var board = MatchThreeFullTests.PlayLevel("Level 15", logs, m =>
        {
            // Runs inside the player set-up, before the loadout's Play is clicked, so both files
            // exist by the time the level loads.
            var waffle = Path.Combine(Application.dataPath, "Resources", "ScriptableObject", "Tile Data", "Waffle.json");
            Directory.CreateDirectory(Path.GetDirectoryName(waffle));
            // The Waffle tile data is the Pancake asset with its name swapped; Replace matches
            // only that exact text and spacing, and if it misses, the file keeps the Pancake name.
            File.WriteAllText(waffle, Resources.Load<TextAsset>("ScriptableObject/Tile Data/Pancake").text.Replace("\"dataName\": \"Pancake\"", "\"dataName\": \"Waffle\""));
            new LevelConfigManager().SaveLevelData("Level 15", level.ToString());
        });
        // The lone Waffle producer at column 2 is filled because it is the only producer of its
        // kind.
        Assert.Equal("Waffle", board[2][4].tile.tileData.dataName);
        Assert.True(((TileProducerEntityBehaviour)board[2][4].tile).producedSprite.enabled);
        // Assert.Single with a predicate requires exactly one of the two Pancake producers, at
        // columns 1 and 3, to be filled: not both and not neither.
        Assert.Single(new[] { 1, 3 }, c => ((TileProducerEntityBehaviour)board[c][4].tile).producedSprite.enabled);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level12sWaterStreamMovesItsTilesRoundAfterAMove()
    {
        var board = MatchThreeFullTests.PlayLevel("Level 12", logs);
        // The pool's special tiles must include exactly four WaterStream pieces.
        Assert.Equal(4, SceneContainer.Resolve<BoardPool>().specialTiles.FindAll(e => e is WaterStream).Count);
        // Cells are given as (column, row); each tile moves one step to the next entry, and the
        // last entry wraps round to the first.
        var cycle = new[] { (0, 1), (1, 1), (1, 2), (0, 2) };   // clockwise
        // The tiles are recorded by reference before the move, so that their new cells can be
        // checked afterwards.
        var before = System.Array.ConvertAll(cycle, g => board[g.Item1][g.Item2].tile);
        MatchThreeFullTests.Move(board[4][3], board[4][4]);   // a line of greens at the bottom right, away from the stream
        for (int i = 0; i < 4; i++)
            Assert.Same(before[i], board[cycle[(i + 1) % 4].Item1][cycle[(i + 1) % 4].Item2].tile);
        // After the stream has turned, control returns to the player.
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, SceneContainer.Resolve<GameController>().currentGameState);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
