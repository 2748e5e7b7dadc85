// Playing a level in 05-Match-Three (board fill, a matching swap through the player's input, fall and refill, moves and goals).
using System;
using System.IO;
using System.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using Zenject;

public class MatchThreeTests
{
    const string Origin = "MatchThree-Test-Origin";
    readonly ITestOutputHelper output;

    public MatchThreeTests(ITestOutputHelper output)
    {
        this.output = output;
        // Loading a scene that holds only a SceneContext gives the tests a ProjectContext
        // container to resolve from, before any game scene is loaded.
        EngineHost.RegisterScene(Origin, () => new GameObject("SceneContext").AddComponent<SceneContext>());
        // Each test instance gets a new, empty data folder (a new Guid), so no saved progress
        // carries over from another test.
        GameProcess.Start(Path.Combine(Path.GetTempPath(), "dreamscapes-m3-" + Guid.NewGuid().ToString("N")));
        SceneManager.LoadScene(Origin);
        EngineHost.Frames(2);
    }

    // As the game arrives from home: the splash's level manifest, level 1 picked and the play signal fired, then 05 loaded.
    static void ArriveAtLevelOne()
    {
        var project = ProjectContext.Instance.Container;
        project.Resolve<BookKeepingLoadData>().levelDataManifestContainer = new LocalConfigManager().LoadDefaultConfigObject().levels;
        project.Resolve<PlayerTutorialDataMutator>().ClearMatchThreeTutorial("Level 1");   // its guided swap seen
        // The level comes from the player's level value, so this is level 1 only while the new
        // data folder is at level 1.
        var level = project.Resolve<LevelGoalModelLoader>().GetLevelFromLevelNumber(project.Resolve<PlayerLevelProgressSystem>().GetLevelValue());
        // The play signal is fired before 05 loads, so the scene finds the chosen level when it
        // starts.
        project.Resolve<Fentaza.Dreamscapes.GlobalSignal.PlayerPlayMatchThreeSignal>().Fire(level.levelContentData, null, "");
        SceneManager.LoadScene("05-Match-Three");
    }

    const string Game = "UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/CanvasGUIGame(Clone)/";
    // Runs frames until the board waits for the player again (or the level is over), as a person waits for the tiles.
    internal static void Settle(GameController game)
    {
        // This waits at most 30 + 40 × 20 + 20 = 850 frames and stops polling early on
        // ON_PLAYER_CHOOSE or ON_WIN. ON_LOSE is not checked, so a lost level runs the whole loop.
        EngineHost.Frames(30);
        for (int f = 0; f < 40 && game.currentGameState != GameState.ON_PLAYER_CHOOSE && game.currentGameState != GameState.ON_WIN; f++) EngineHost.Frames(20);
        EngineHost.Frames(20);
    }

    static string Text(string path) => EngineHost.Find(Game + path).GetComponent<UnityEngine.UI.Text>().text;

    // The colour at (c, r) of the board, with the two given cells exchanged.
    static string ColourAfterSwap(MatchThreeBoard board, GridTile a, GridTile b, int c, int r)
    {
        var g = board[c][r];
        // The swap is simulated by reading a's cell as b and b's as a; the board itself is not
        // changed.
        if (g == a) g = b; else if (g == b) g = a;
        // Each bomb gets a name unique to its cell, so bombs never count as three of one colour.
        return g.tile.IsExplosive ? "bomb " + g.column + "," + g.row : g.tile.tileData.dataName;   // bombs left out
    }

    // The colour of the line of three the swap of a and b would make, or null.
    internal static string MatchMadeBy(MatchThreeBoard board, GridTile a, GridTile b)
    {
        // The board is a list of columns. Every column is taken to be as tall as the first.
        int cols = board.Count, rows = board[0].Count;
        // d = 0 looks along a row (columns change) and d = 1 along a column. Starts -2, -1 and 0
        // give the three windows of three that contain g. A window running off the board collects
        // fewer than 3 colours and is skipped.
        foreach (var g in new[] { a, b })
            for (int d = 0; d < 2; d++)
                for (int start = -2; start <= 0; start++)
                {
                    var colours = new System.Collections.Generic.List<string>();
                    for (int k = start; k < start + 3; k++)
                    {
                        int c = g.column + (d == 0 ? k : 0), r = g.row + (d == 1 ? k : 0);
                        if (c >= 0 && r >= 0 && c < cols && r < rows) colours.Add(ColourAfterSwap(board, a, b, c, r));
                    }
                    // Only windows of exactly three are tested; a longer line is found through any
                    // of its windows.
                    if (colours.Count == 3 && colours.Distinct().Count() == 1) return colours[0];
                }
        return null;
    }

    // A swap of neighbouring tiles that makes a line of three, of the wanted colour if there is one.
    internal static (GridTile, GridTile) FindSwap(MatchThreeBoard board, string wanted)
    {
        (GridTile, GridTile) any = (null, null);
        foreach (var column in board)
            foreach (var a in column)
                foreach (var (dc, dr) in new[] { (1, 0), (0, 1) })
                {
                    // Only the right and upper neighbours are tried, so each pair is tested once
                    // and the board edge is never crossed.
                    if (a.column + dc >= board.Count || a.row + dr >= column.Count) continue;
                    var b = board[a.column + dc][a.row + dr];
                    var colour = MatchMadeBy(board, a, b);
                    if (colour == wanted) return (a, b);
                    // The first match of another colour is kept as the fallback. The result is
                    // (null, null) when no swap makes a line.
                    if (colour != null && any.Item1 == null) any = (a, b);
                }
        return any;
    }

    [Fact]
    public void AMatchingSwapClearsTilesRefillsTheBoardAndCountsDownMovesAndGoals()
    {
        ArriveAtLevelOne();
        // The frames let the board fill and the game reach the player's turn.
        EngineHost.Frames(200);
        var container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        var game = container.Resolve<GameController>();
        var board = container.Resolve<MatchThreeBoard>();
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);
        Assert.All(board.SelectMany(c => c), g => Assert.NotNull(g.tile));
        Assert.Equal("1", Text("Top/Level"));
        Assert.Equal("20", Text("Top/Moves"));
        Assert.Equal("10", Text("Top/Goals/Goal(Clone)/Left"));

        // The player drags a tile onto its neighbour; the swap makes a line of three (another colour than the goal's
        // first, so that the level is not over at once).
        var bookKeeping = container.Resolve<BookKeepingMatchThreeData>();
        var red = bookKeeping.goalProgresses[0];
        // Blue is chosen because reds are the first goal, so the level is not won by this swap.
        var (from, to) = FindSwap(board, "Blue");
        Assert.NotNull(from);
        var cleared = new System.Collections.Generic.List<Tile>();
        container.Resolve<Fentaza.Dreamscapes.MatchThreeSignal.TileDespawnedSignal>().Listen((tile, by) => cleared.Add(tile));
        var camera = Camera.main;
        EngineHost.Drag(camera.WorldToScreenPoint(from.tile.transform.position), camera.WorldToScreenPoint(to.tile.transform.position));
        Settle(game);
        // At least three, because falling tiles can make further lines.
        Assert.True(cleared.Count >= 3);   // the line of three (at least) cleared
        if (!bookKeeping.Win)   // unless the falling tiles happened to finish the goal (then the sugar rush spends the moves)
        {
            Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);
            Assert.Equal("19", Text("Top/Moves"));
            Assert.All(board.SelectMany(c => c), g => Assert.True(g.tile != null && g.tile.IsAlive && g.tile.IsOnTile));   // refilled
            Assert.Equal((red.Target - red.progress).ToString(), Text("Top/Goals/Goal(Clone)/Left"));

            // Two taps on neighbours swap as well: a line of reds counts down the goal.
            (from, to) = FindSwap(board, "Red");
            // FindSwap may fall back to another colour, so three more reds are expected only when
            // the swap really lines up reds.
            bool redLine = MatchMadeBy(board, from, to) == "Red";
            int before = red.progress;
            EngineHost.Touch(camera.WorldToScreenPoint(from.tile.transform.position));
            // The frames between the taps make the second touch a separate tap on the neighbour.
            EngineHost.Frames(3);
            EngineHost.Touch(camera.WorldToScreenPoint(to.tile.transform.position));
            Settle(game);
            // Progress can also jump to the goal's end, so completion passes as well.
            Assert.True(red.progress >= before + (redLine ? 3 : 0) || red.IsCompleted);
            if (!bookKeeping.Win)
            {
                Assert.Equal("18", Text("Top/Moves"));
                Assert.Equal((red.Target - red.progress).ToString(), Text("Top/Goals/Goal(Clone)/Left"));
            }
        }
        // This holds whether or not the level was won.
        Assert.True(red.progress > 0);
    }

    [Fact]
    public void ClearingTheRedsWinsTheLevelAndTheResultLeadsHome()
    {
        ArriveAtLevelOne();
        EngineHost.Frames(200);
        var container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        var game = container.Resolve<GameController>();
        var board = container.Resolve<MatchThreeBoard>();
        var camera = Camera.main;
        // There is at most one try per move the level gives (20), and the loop stops as soon as
        // the board no longer waits for the player.
        for (int move = 0; move < 20 && game.currentGameState == GameState.ON_PLAYER_CHOOSE; move++)
        {
            var (from, to) = FindSwap(board, "Red");
            EngineHost.Drag(camera.WorldToScreenPoint(from.tile.transform.position), camera.WorldToScreenPoint(to.tile.transform.position));
            Settle(game);
        }
        for (int f = 0; f < 40 && game.currentGameState != GameState.ON_WIN; f++) EngineHost.Frames(20);   // the sugar rush
        Assert.Equal(GameState.ON_WIN, game.currentGameState);

        var result = "UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/CanvasGUIResult(Clone)/Result/";
        Assert.Equal("Level complete!", EngineHost.Find(result + "Title").GetComponent<UnityEngine.UI.Text>().text);
        EngineHost.Frames(40);
        Assert.True(EngineHost.Click(EngineHost.Find(result + "Continue")));
        EngineHost.Frames(90);
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        // Winning level 1 moves the player's level value on to 2.
        Assert.Equal(2, ProjectContext.Instance.Container.Resolve<PlayerLevelProgressSystem>().GetLevelValue());
    }
}
