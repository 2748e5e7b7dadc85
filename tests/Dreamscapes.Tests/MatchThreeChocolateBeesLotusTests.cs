// The board pieces chocolate, bees and lotus, each placed by its level and played from the home's loadout: the
// piece is on the board, and after a move its own code shows its behaviour.
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class MatchThreeChocolateBeesLotusTests
{
    readonly List<string> logs = new List<string>();

    // One swap of two movable neighbours that makes a line, waited out.
    static void OneMove(MatchThreeBoard board)
    {
        // Every grid is paired with its right neighbour (column + 1) and its next-row neighbour
        // (row + 1). Pairs off the board are dropped, using board.Count columns and board[0].Count
        // rows. The first pair in column-then-row order with two movable tiles and a match from
        // MatchMadeBy is chosen. First throws if no pair qualifies.
        var (from, to) = board.SelectMany(c => c)
            .SelectMany(a => new[] { (a, c: a.column + 1, r: a.row), (a, c: a.column, r: a.row + 1) })
            .Where(p => p.c < board.Count && p.r < board[0].Count).Select(p => (a: p.a, b: board[p.c][p.r]))
            .First(p => p.a.tile.IsMoveable() && p.b.tile.IsMoveable() && MatchThreeTests.MatchMadeBy(board, p.a, p.b) != null);
        MatchThreeFullTests.Move(from, to);
    }

    // Levels 6 and 7 played by a player who has had their hammer step: every tile moves.
    MatchThreeBoard PlayAfterItsHammerStep(string level)
    {
        // The level is set by its number through the mutator callback. The tutorial change goes
        // through the project container, so it lives in the player's data rather than in the
        // level's scene.
        MatchThreeFullTests.PlayFromHome(m =>
        {
            m.SetLevel(LevelNumber(level));
            ProjectContext.Instance.Container.Resolve<PlayerTutorialDataMutator>().ClearMatchThreeTutorial(level);
        }, logs);
        // The board is resolved only after PlayFromHome has reached a board waiting for the
        // player.
        return SceneContainer.Resolve<MatchThreeBoard>();
    }

    [Fact]
    public void Level5sChocolateSpreadsToANeighbourAfterAMove()
    {
        var board = MatchThreeFullTests.PlayLevel("Level 5", logs);
        // The positions of live chocolate tiles are listed as (column, row) in board order. Level
        // 5 starts with exactly (0, 4) and (4, 4).
        List<(int, int)> Chocolates() => board.SelectMany(c => c).Where(g => g.tile is ChocolateTile && g.tile.IsAlive).Select(g => (g.column, g.row)).ToList();
        var before = Chocolates();
        Assert.Equal(new[] { (0, 4), (4, 4) }, before);
        OneMove(board);
        // Spreading is proved by at least one chocolate position that was not there before the
        // move.
        Assert.Contains(Chocolates(), p => !before.Contains(p));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level6sBeesFlyFromTheirLayeredCakeToTheOtherAfterAMove()
    {
        var board = PlayAfterItsHammerStep("Level 6");
        var bees = Object.FindObjectOfType<Hoppler>();
        // The bees are tied to their cake both as currentLayeredCake and as a child of its
        // transform. After a move, both must point at the cake at (3, 2).
        Assert.Same(board[1][2].tile, bees.currentLayeredCake);
        Assert.Same(board[1][2].tile.transform, bees.transform.parent);
        OneMove(board);
        Assert.Same(board[3][2].tile, bees.currentLayeredCake);
        Assert.Same(board[3][2].tile.transform, bees.transform.parent);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ACakeClearedUnderTheBeesBecomesTheBeeTileOfTheGoalAndTheBeesLeave()
    {
        var board = PlayAfterItsHammerStep("Level 6");
        var bees = Object.FindObjectOfType<Hoppler>();
        var cake = board[1][2].tile;
        // Despawn is called straight on the cake, without a swap. The 200 frames then let the
        // board resolve what remains.
        for (int hit = 0; hit < 3; hit++) cake.Despawn(null, true);   // three matches beside it
        EngineHost.Frames(200);
        var bee = board[1][2].tile;
        // The cleared cake leaves a tile named "Bee" in its grid, and the bees object goes
        // inactive.
        Assert.Equal("Bee", bee.tileData.dataName);
        Assert.False(bees.gameObject.activeInHierarchy);
        // Despawning that bee tile, with 300 frames to let it fly to the goal, adds exactly 1 to
        // the first goal.
        bee.Despawn(null, true);
        EngineHost.Frames(300);
        Assert.Equal(1, SceneContainer.Resolve<BookKeepingMatchThreeData>().goalProgresses[0].progress);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Level7sLotusRidesTheWaterStreamToTheNextGridAfterAMove()
    {
        var board = PlayAfterItsHammerStep("Level 7");
        // Grid (0, 1) must carry a single decoration, and it must be a Lotus.
        var lotus = Assert.IsType<Lotus>(Assert.Single(board[0][1].gridDecorationList));
        OneMove(board);
        // After the stream's turn, the lotus is reparented to grid (1, 1) and snapped to its
        // position, with its move effect switched on.
        Assert.Same(board[1][1].transform, lotus.transform.parent);
        Assert.Equal(board[1][1].transform.position, lotus.transform.position);
        Assert.True(lotus.lotusMoveEffect.gameObject.activeSelf);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
