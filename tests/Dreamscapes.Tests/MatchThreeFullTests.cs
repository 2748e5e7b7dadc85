// Winnings, bombs and combos, board pieces, in-game boosters, reshuffle and hint, quit and play-on,
// tutorials, played from the home's loadout (or a level on its own) through the game's own code.
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;

/// <summary>
/// The tests drive the real scenes: EngineHost clicks, drags and frame steps act as the player, and
/// SceneContainer resolves the match-three scene's objects. The internal static helpers (Swap,
/// Move, PlayFromHome, PlayLevel, OneMove and PlayOnItsOwn) are shared with
/// MatchThreeBoardPiecesTests.
/// </summary>
public class MatchThreeFullTests
{
    /// <summary>
    /// Find paths here are a scene name, a colon, then the object's path within that scene; window
    /// names are appended to these prefixes.
    /// </summary>
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";
    /// <summary>
    /// Collects the game's log lines for the helpers that take it; each test ends by checking that
    /// no line starts with "Exception".
    /// </summary>
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// A window counts as shown when its Canvas component is enabled, not when its GameObject is
    /// active.
    /// </summary>
    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;
    /// <summary>
    /// Drags from the screen point of one tile's world position to the other's through the main
    /// camera, then returns without waiting for the swap to play out; callers wait with frames or
    /// with Settle.
    /// </summary>
    internal static void Swap(GridTile from, GridTile to) =>
        EngineHost.Drag(Camera.main.WorldToScreenPoint(from.tile.transform.position), Camera.main.WorldToScreenPoint(to.tile.transform.position));
    // A swap, waited out.
    internal static void Move(GridTile from, GridTile to)
    {
        Swap(from, to);
        MatchThreeTests.Settle(SceneContainer.Resolve<GameController>());
    }

    // A returning player at the given level plays it from the home's loadout.
    void PlayFromHome(Action<PlayerStateDataMutator> player) => PlayFromHome(player, logs);
    /// <summary>
    /// Each wait is a fixed frame count: 15 frames for the loadout after Level and 300 for the
    /// match-three scene after Play. The final assert fails at once if the board is not yet waiting
    /// for the player.
    /// </summary>
    internal static void PlayFromHome(Action<PlayerStateDataMutator> player, List<string> logs)
    {
        ArriveHome(player, logs);
        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        Assert.True(EngineHost.Click(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/Play")));
        EngineHost.Frames(300);
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, SceneContainer.Resolve<GameController>().currentGameState);
    }

    // The level of that id played from the home's loadout (by a player whom 'player' also sets up); its board.
    internal static MatchThreeBoard PlayLevel(string levelID, List<string> logs, Action<PlayerStateDataMutator> player = null)
    {
        PlayFromHome(m => { m.SetLevel(LevelNumber(levelID)); player?.Invoke(m); }, logs);
        return SceneContainer.Resolve<MatchThreeBoard>();
    }

    [Fact]
    public void SkippedSugarRushCreditsTheResultsCoinsAndTheLevelsStarsKeptAfterARestart()
    {
        PlayFromHome(m => { m.SetLevel(2); m.SetCoin(100); m.SetStar(4); });
        var game = SceneContainer.Resolve<GameController>();
        var goal = SceneContainer.Resolve<BookKeepingMatchThreeData>().goalProgresses[0];
        // Leaving the goal three short means a few matches of the goal's colour are enough to win
        // the level.
        goal.SetProgress(goal.Target - 3);
        // Makes at most five swaps and stops once the state leaves ON_PLAYER_CHOOSE.
        for (int tries = 0; tries < 5 && game.currentGameState == GameState.ON_PLAYER_CHOOSE; tries++)   // until the board offers the goal's colour
        {
            var (from, to) = MatchThreeTests.FindSwap(SceneContainer.Resolve<MatchThreeBoard>(), goal.goal.dataTarget.dataName);
            Swap(from, to);
            // Waits in steps of 10 frames, at most 40 steps, until the skip button appears or,
            // after the first 6 steps (60 frames), the game is back at ON_PLAYER_CHOOSE. Without
            // that floor, a state still at ON_PLAYER_CHOOSE just after the drag would end the wait
            // at once.
            for (int f = 0; f < 40 && !Find(Game + "CanvasGUIGame(Clone)/TapToSkip").activeInHierarchy && (f < 6 || game.currentGameState != GameState.ON_PLAYER_CHOOSE); f++) EngineHost.Frames(10);
        }
        var bookKeeping = SceneContainer.Resolve<BookKeepingMatchThreeData>();
        // Waits up to 60 steps of 10 frames until the book-keeping flags that the bomb spawner has
        // started.
        for (int f = 0; f < 60 && !bookKeeping.bombSpawnerStart; f++) EngineHost.Frames(10);   // the sugar rush's bombs come
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIGame(Clone)/TapToSkip/Skip")));
        EngineHost.Frames(60);
        Assert.Equal(GameState.ON_WIN, game.currentGameState);
        Assert.False(Shown(Game + "CanvasGUIGame(Clone)"));   // nor its TapToSkip over the result
        // The result window's coin text holds the level's winnings; the header must show them
        // added to the starting 100, so 10 winnings read "110".
        int coins = int.Parse(TextOf(Game + "CanvasGUIResult(Clone)/Result/Coins"));
        Assert.True(coins >= 10);   // at least a normal level's base coins
        Assert.Equal((100 + coins).ToString(), TextOf(Game + "Header(Clone)/Coin/Count"));

        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIResult(Clone)/Result/Continue")));
        EngineHost.Frames(300);
        Assert.Equal((100 + coins).ToString(), TextOf(Home + "Header(Clone)/Coin/Count"));
        // Back home, the stars read 5, one more than the 4 set up.
        Assert.Equal("5", TextOf(Home + "Header(Clone)/Star/Count"));

        // Restarting with the same persistent data path and loading the splash reads the saved
        // state back, so the coins and stars must survive in the saved data, not just in memory.
        GameProcess.Start(Application.persistentDataPath);
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        var state = ProjectContext.Instance.Container.Resolve<PlayerStateData>();
        Assert.Equal(100 + coins, (int)state.coin.Value);
        Assert.Equal(5, (int)state.star.Value);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // One matching swap that does not finish the level, waited out.
    internal static void OneMove()
    {
        // Matches Blue, or Green when the first goal's target is Blue, so the match is always of
        // another colour than that goal's.
        var goal = SceneContainer.Resolve<BookKeepingMatchThreeData>().goalProgresses[0].goal.dataTarget.dataName;
        var board = SceneContainer.Resolve<MatchThreeBoard>();
        var (from, to) = MatchThreeTests.FindSwap(board, goal == "Blue" ? "Green" : "Blue");
        Move(from, to);
    }

    [Fact]
    public void QuitAfterAMoveShowsTheGoalsContinueResumesAndQuitLosesTheLevel()
    {
        PlayFromHome(m => m.SetLevel(2));
        var game = SceneContainer.Resolve<GameController>();
        OneMove();
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIGame(Clone)/Settings/Quit")));
        EngineHost.Frames(20);
        Assert.True(Shown(Game + "CanvasGUIQuitMatchThree(Clone)"));
        Assert.Equal(GameState.ON_PAUSE, game.currentGameState);
        Assert.Equal("If you quit now, you will lose a life!", TextOf(Game + "CanvasGUIQuitMatchThree(Clone)/Window/Info"));
        var left = SceneContainer.Resolve<BookKeepingMatchThreeData>().goalProgresses[0];
        // The quit window lists what remains of the first goal: Target minus progress.
        Assert.Equal((left.Target - left.progress).ToString(), TextOf(Game + "CanvasGUIQuitMatchThree(Clone)/Window/Goals/Goal(Clone)/Target"));

        // Continue closes the window and takes the game from ON_PAUSE back to ON_PLAYER_CHOOSE.
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIQuitMatchThree(Clone)/Window/Continue")));
        EngineHost.Frames(20);
        Assert.False(Shown(Game + "CanvasGUIQuitMatchThree(Clone)"));
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);

        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIGame(Clone)/Settings/Quit")));
        EngineHost.Frames(20);
        // Quitting from inside the window ends the level as lost and shows the advice window.
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUIQuitMatchThree(Clone)/Window/Quit")));
        EngineHost.Frames(30);
        Assert.Equal(GameState.ON_LOSE, game.currentGameState);
        Assert.True(Shown(Game + "CanvasGUIAdviceWindow(Clone)"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void OutOfMovesOffersPlayOnThatTakesItsCoinsAndAddsTheMoves()
    {
        PlayFromHome(m => { m.SetLevel(2); m.SetCoin(1000); });
        var game = SceneContainer.Resolve<GameController>();
        // With GameRule.currentProgress at 1, the single move that follows brings up the play-on
        // panel; the loop polls for it for up to 300 frames.
        SceneContainer.Resolve<GameRule>().currentProgress = 1;
        OneMove();
        for (int f = 0; f < 30 && !Shown(Game + "GUIPanelPlayOn(Clone)"); f++) EngineHost.Frames(10);
        Assert.True(Shown(Game + "GUIPanelPlayOn(Clone)"));
        Assert.Equal("+5", TextOf(Game + "GUIPanelPlayOn(Clone)/Window/Moves"));
        Assert.Equal("900", TextOf(Game + "GUIPanelPlayOn(Clone)/Window/PlayOn/Cost"));
        Assert.True(EngineHost.Click(Find(Game + "GUIPanelPlayOn(Clone)/Window/PlayOn")));
        EngineHost.Frames(30);
        Assert.False(Shown(Game + "GUIPanelPlayOn(Clone)"));
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);
        Assert.Equal("5", TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));
        // The 1000 coins set up, minus the 900 cost shown, leave 100.
        Assert.Equal(100, (int)ProjectContext.Instance.Container.Resolve<PlayerStateData>().coin.Value);
        OneMove();
        // The five added moves count down like normal moves.
        Assert.Equal("4", TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AHammerInStockClearsTheTappedTileWithoutAMoveAndWithNoneItsWindowBuysWithCoins()
    {
        PlayFromHome(m => { m.SetLevel(2); m.SetCoin(1000); });
        var boosters = ProjectContext.Instance.Container.Resolve<PlayerBoosterDataMutator>();
        // The hammer button is backed by the SHOVEL booster; because its stock is set after the
        // scene has loaded, RefreshToggleHammer makes the button read the new amount.
        boosters.SetBoosterUnlock(BoosterType.SHOVEL, true);
        boosters.SetBoosterAmount(BoosterType.SHOVEL, 1);
        var game = SceneContainer.Resolve<GameController>();
        SceneContainer.Resolve<CanvasGUIGame>().RefreshToggleHammer();
        var hammer = Game + "CanvasGUIGame(Clone)/Hammers/Hammer/";
        Assert.Equal("1", TextOf(hammer + "Amount"));
        var removed = new List<Tile>();
        // Records every despawned tile, so the tapped one can be found among them.
        SceneContainer.Resolve<Fentaza.Dreamscapes.MatchThreeSignal.TileDespawnedSignal>().Listen((tile, by) => removed.Add(tile));
        Assert.True(EngineHost.Click(Find(hammer + "Toggle")));
        var target = SceneContainer.Resolve<MatchThreeBoard>()[2][2].tile;
        // With the hammer toggled on, a single touch on a tile, not a drag, uses the hammer on
        // that tile.
        EngineHost.Touch(Camera.main.WorldToScreenPoint(target.transform.position));
        MatchThreeTests.Settle(game);
        Assert.Contains(target, removed);
        Assert.Equal("20", TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));   // no move spent
        Assert.Equal(0, boosters.GetBoosterAmount(BoosterType.SHOVEL));
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);

        Assert.True(EngineHost.Click(Find(hammer + "Toggle")));   // none left: its buy window
        EngineHost.Frames(20);
        Assert.True(Shown(Game + "GUIPanelNotEnoughBooster(Clone)"));
        Assert.Equal("Buy 3 x Wand?", TextOf(Game + "GUIPanelNotEnoughBooster(Clone)/Window/Advice"));
        Assert.True(EngineHost.Click(Find(Game + "GUIPanelNotEnoughBooster(Clone)/Window/Buy")));
        EngineHost.Frames(20);
        // Buying three costs 300 coins: 1000 becomes 700, and the stock goes from 0 to 3.
        Assert.Equal(700, (int)ProjectContext.Instance.Container.Resolve<PlayerStateData>().coin.Value);
        Assert.Equal(3, boosters.GetBoosterAmount(BoosterType.SHOVEL));
        // This test also rejects log lines that start with "Error".
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    [Fact]
    public void ABoardWithoutMovesReshufflesUnderItsOverlayAndIdlingShowsTheHint()
    {
        PlayFromHome(m => m.SetLevel(2));
        var game = SceneContainer.Resolve<GameController>();
        var board = SceneContainer.Resolve<MatchThreeBoard>();
        var hint = Find("05-Match-Three:TileController/Suggester");
        EngineHost.Frames(400);   // idle past the solution interval
        Assert.True(hint.activeSelf);

        // Colours along the diagonals: no swap makes a line or a square.
        var colours = new[] { "Red", "Blue", "Green", "Yellow" }.Select(c => Resources.Load<TileData>("ScriptableObject/Tile Data/!Colored Tile/" + c)).ToArray();
        // The colour index is (column + row) % 4, so colours run along the diagonals: (0,0) is
        // Red, (1,0) and (0,1) are Blue, and (1,1) is Green.
        foreach (var g in board.SelectMany(c => c)) g.tile.SetTileData(colours[(g.column + g.row) % 4]);
        // The solution tracker confirms that the painted board has no move before the check is
        // triggered.
        Assert.False(SceneContainer.Resolve<SolutionTracker>().CheckSolvable());
        SceneContainer.Resolve<GameMechanicController>().CheckGoal();   // the board's check after a turn
        Assert.Equal(GameState.ON_RESHUFFLE, game.currentGameState);
        // Five frames in, the reshuffle overlay shows Shuffling; Settle then waits for the
        // reshuffle to finish.
        EngineHost.Frames(5);
        Assert.True(Find("05-Match-Three:CanvasReshuffle/Shuffling").activeSelf);
        MatchThreeTests.Settle(game);
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);
        // The reshuffled board has a move again, and the overlay has moved on to Shuffled.
        Assert.True(SceneContainer.Resolve<SolutionTracker>().CheckSolvable());
        Assert.True(Find("05-Match-Three:CanvasReshuffle/Shuffled").activeSelf);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    /// <summary>
    /// Loads a plain coloured tile's data by name from the coloured tile folder.
    /// </summary>
    static TileData Colour(string name) => Resources.Load<TileData>("ScriptableObject/Tile Data/!Colored Tile/" + name);

    [Fact]
    public void AFiveLineMakesARainbowThatClearsAColourAndTwoBombsSideBySideAreSuggestedAndSetOffTheirCombo()
    {
        PlayFromHome(m => m.SetLevel(2));
        var game = SceneContainer.Resolve<GameController>();
        var board = SceneContainer.Resolve<MatchThreeBoard>();
        // Diagonal colours (no move), then reds that one swap puts in a row of five.
        var colours = new[] { "Red", "Blue", "Green", "Yellow" }.Select(Colour).ToArray();
        foreach (var g in board.SelectMany(c => c)) g.tile.SetTileData(colours[(g.column + g.row) % 4]);
        // Reds at columns 0, 1, 3 and 4 of row 2 and at (2,1): swapping (2,1) into (2,2) completes
        // a row of five.
        foreach (var (c, r) in new[] { (0, 2), (1, 2), (3, 2), (4, 2), (2, 1) }) board[c][r].tile.SetTileData(Colour("Red"));
        // The diagonal pattern gives (2,2) the index (2 + 2) % 4 = 0, which is Red and would
        // already make the five, so the cell is set to Blue.
        board[2][2].tile.SetTileData(Colour("Blue"));
        Move(board[2][1], board[2][2]);
        // Single fails unless the five-match left exactly one explosive on the board; it must be a
        // rainbow at the swap's target cell.
        var rainbow = board.SelectMany(c => c).Select(g => g.tile).OfType<ExplosiveTile>().Single();
        Assert.Equal(ExplosiveType.RAINBOW, rainbow.ExplosiveData.explosiveType);
        Assert.Equal((2, 2), (rainbow.column, rainbow.row));

        // Swapped with a neighbour: every tile of the neighbour's colour goes.
        var neighbour = board[2][3].tile;
        var colour = neighbour.tileData;
        // Taken before the swap: every plain tile of the neighbour's colour, with explosive tiles
        // left out of the list.
        var ofColour = board.SelectMany(c => c).Select(g => g.tile).Where(t => !t.IsExplosive && t.tileData == colour).ToList();
        var removed = new List<Tile>();
        SceneContainer.Resolve<Fentaza.Dreamscapes.MatchThreeSignal.TileDespawnedSignal>().Listen((tile, by) => removed.Add(tile));
        Move(rainbow.grid, neighbour.grid);
        // Each listed tile must have been despawned by the rainbow's swap.
        Assert.All(ofColour, t => Assert.Contains(t, removed));

        // Two bombs side by side: the idle board suggests them; swapped, they set off their combo.
        var stripe = Resources.Load<ExplosiveData>("ScriptableObject/Explosive Data/Stripe");
        var area = Resources.Load<ExplosiveData>("ScriptableObject/Explosive Data/Area");
        var a = board[1][1].tile.TurnToNewExplosive(stripe);
        var b = board[2][1].tile.TurnToNewExplosive(area);
        // Going through ON_ANIMATION and back to ON_PLAYER_CHOOSE enters the choose state anew
        // with both bombs on the board; after that, the stripe shows its ComboSuggester particle.
        game.ChangeGameState(GameState.ON_ANIMATION);
        game.ChangeGameState(GameState.ON_PLAYER_CHOOSE);
        Assert.True(a.transform.Find("ComboSuggester/Particle").gameObject.activeSelf);
        var combos = new List<(ExplosiveType, ExplosiveType)>();
        SceneContainer.Resolve<Fentaza.Dreamscapes.MatchThreeSignal.BombComboExecutedSignal>().Listen((x, y, g) =>
            combos.Add((x.ExplosiveData.explosiveType, y.ExplosiveData.explosiveType)));
        Move(a.grid, b.grid);
        // The pair is sorted before comparing, so stripe-then-area and area-then-stripe both
        // match.
        Assert.Contains(combos, c => new[] { c.Item1, c.Item2 }.OrderBy(t => t).SequenceEqual(new[] { ExplosiveType.STRIPE, ExplosiveType.AREA }));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // Two lines swapped clear the row and the column through them; a line swapped with an area bomb, the three rows and
    // the three columns through the centre.
    [Fact]
    public void TwoLineBombsClearACrossAndALineWithAnAreaBombClearsThreeRowsAndThreeColumns()
    {
        PlayFromHome(m => m.SetLevel(2));
        var board = SceneContainer.Resolve<MatchThreeBoard>();
        var cells = board.SelectMany(c => c).ToList();
        var colours = new[] { "Red", "Blue", "Green", "Yellow" }.Select(Colour).ToArray();
        var removedAt = new List<(int, int)>();
        // Maps each tile to its cell as it stood before the swap, so a despawn is recorded at that
        // cell even though tiles fall afterwards; tiles missing from the map are ignored.
        var at = new Dictionary<Tile, (int, int)>();
        SceneContainer.Resolve<Fentaza.Dreamscapes.MatchThreeSignal.TileDespawnedSignal>().Listen((tile, by) =>
        { if (at.TryGetValue(tile, out var place)) removedAt.Add(place); });
        var bombs = new[] { (2, 2), (2, 3) };
        // A line counts as cleared when each of its cells is either a bomb cell or had its tile
        // despawned; the bomb cells are exempt.
        bool Cleared(Func<GridTile, bool> line) => cells.Where(line).All(g => bombs.Contains((g.column, g.row)) || removedAt.Contains((g.column, g.row)));
        foreach (var second in new[] { "Stripe", "Area" })
        {
            // Each pass repaints the diagonal colours and rebuilds both bombs, since the first
            // pass has changed the board.
            foreach (var g in cells) g.tile.SetTileData(colours[(g.column + g.row) % 4]);
            var a = (StripeExplosiveTile)board[bombs[0].Item1][bombs[0].Item2].tile.TurnToNewExplosive(Resources.Load<ExplosiveData>("ScriptableObject/Explosive Data/Stripe"));
            a.SetDirection(StripeDirection.HORIZONTAL);
            var b = board[bombs[1].Item1][bombs[1].Item2].tile.TurnToNewExplosive(Resources.Load<ExplosiveData>("ScriptableObject/Explosive Data/" + second));
            // Set to horizontal when it is a stripe; the area bomb has no direction.
            if (b is StripeExplosiveTile s) s.SetDirection(StripeDirection.HORIZONTAL);
            removedAt.Clear();
            at.Clear();
            // Rebuilt after the bombs are placed, so the map holds the tiles now in each cell.
            foreach (var g in cells) at[g.tile] = (g.column, g.row);
            Move(a.grid, b.grid);
            var (column, row) = bombs[1];   // the line bomb goes off where it lands
            var rows = second == "Stripe" ? new[] { row } : new[] { row - 1, row, row + 1 };
            // For Stripe, the cleared lines must be row 3 and column 2; for Area, rows 2 to 4 and
            // columns 1 to 3, all around the landing cell (2, 3).
            var columns = second == "Stripe" ? new[] { column } : new[] { column - 1, column, column + 1 };
            Assert.All(rows, r => Assert.True(Cleared(g => g.row == r), second + " row " + r));
            Assert.All(columns, c => Assert.True(Cleared(g => g.column == c), second + " column " + c));
        }
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ANewPlayersFirstLevelGuidesTheSwapOfItsTwoTilesOnlyAndKeepsItDone()
    {
        // A fresh directory under the temp path gives the run an empty save, as for a new player.
        GameProcess.Start(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dreamscapes-" + Guid.NewGuid().ToString("N")));
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        var project = ProjectContext.Instance.Container;
        // The level manifest comes from the default local config; level 1's content is then sent
        // with the play signal, and the match-three scene is loaded directly, skipping home.
        project.Resolve<BookKeepingLoadData>().levelDataManifestContainer = new LocalConfigManager().LoadDefaultConfigObject().levels;
        var level = project.Resolve<LevelGoalModelLoader>().GetLevelFromLevelNumber(1);
        project.Resolve<Fentaza.Dreamscapes.GlobalSignal.PlayerPlayMatchThreeSignal>().Fire(level.levelContentData, null, "");
        SceneManager.LoadScene("05-Match-Three");
        EngineHost.Frames(200);
        var game = SceneContainer.Resolve<GameController>();
        var board = SceneContainer.Resolve<MatchThreeBoard>();
        Assert.Equal("Swap the two tiles to make a line of three!", TextOf("05-Match-Three:CanvasTutorialStep/GraphicsConstant/SwapHint(Clone)/Text"));

        // Another swap does nothing: only the two tiles can move.
        Swap(board[3][3], board[3][4]);
        EngineHost.Frames(60);
        // The off-tutorial swap spent no move, so the count is still 20.
        Assert.Equal("20", TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));
        Move(board[1][2], board[2][2]);
        // The guided swap spends one move, and the tutorial canvas goes away.
        Assert.Equal("19", TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));
        Assert.False(Find("05-Match-Three:CanvasTutorialStep").activeSelf);
        // The tutorial is stored as done, and every tile is selectable again.
        Assert.True(project.Resolve<PlayerTutorialDataMutator>().IsMatchThreeTutorialDone("Level 1"));
        Assert.True(board.SelectMany(c => c).All(g => g.tile.IsSelectable()));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // A level on its own (its saved level, --scene 05-Match-Three), as the README plays it, after the given count of the
    // engine's random numbers drawn elsewhere (as earlier in a session); its board.
    internal static MatchThreeBoard PlayOnItsOwn(int level, List<string> logs, int drawnBefore = 0)
    {
        // Each call starts from its own new directory, so saves from earlier tests are not read.
        GameProcess.Start(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dreamscapes-" + Guid.NewGuid().ToString("N")));
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>().SetLevel(level);
        // Each Range(0, 4) call draws one number and advances UnityEngine.Random's global state;
        // with drawnBefore 6, six numbers are drawn before the scene loads and builds the board.
        for (int i = 0; i < drawnBefore; i++) UnityEngine.Random.Range(0, 4);
        SceneManager.LoadScene("05-Match-Three");
        EngineHost.Frames(300);
        return SceneContainer.Resolve<MatchThreeBoard>();
    }

    [Fact]
    public void Level4sCountdownBombCountsDownAfterEachMoveAndAYellowLineThroughItClearsIt()
    {
        var board = PlayOnItsOwn(LevelNumber("Level 4"), logs);
        var bomb = board[2][2].tile;
        Assert.IsType<ColoredBombTile>(bomb);
        // The bomb shares its tileData with the tile at (0,2), so it matches with that colour.
        Assert.Same(board[0][2].tile.tileData, bomb.tileData);   // the board's yellow
        var units = bomb.transform.Find("Countdown/Units").GetComponent<SpriteRenderer>();
        // The countdown's units digit is read from its sprite name: 5 at the start and 4 after one
        // move.
        Assert.Equal("5", units.sprite.name);
        Move(board[4][0], board[4][1]);   // greens down column 4
        Assert.Equal("4", units.sprite.name);
        Move(board[1][1], board[1][2]);   // yellows at columns 0, 1 and 3 of row 2, the bomb between
        // The yellow line through the bomb clears the bomb itself.
        Assert.False(bomb.IsAlive);
        // Two moves spent from 20 leave 18.
        Assert.Equal("18", TextOf(Game + "CanvasGUIGame(Clone)/Top/Moves"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // A new board has no line through its fixed pieces: after six numbers drawn, level 4's random tiles above its yellow
    // countdown bomb would be yellows, and the start would clear the bomb with them.
    [Fact]
    public void Level4sRandomTilesDoNotLineUpWithItsCountdownBombAtTheStart()
    {
        // With six numbers drawn first, the board the scene builds must still hold the countdown
        // bomb at (2,2), so its start cleared no line through it.
        var board = PlayOnItsOwn(LevelNumber("Level 4"), logs, drawnBefore: 6);
        Assert.IsType<ColoredBombTile>(board[2][2].tile);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
