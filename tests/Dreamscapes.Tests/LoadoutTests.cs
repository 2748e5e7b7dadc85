// The loadout (home footer -> goals and boosters -> Play -> 05 plays that level) and the lose path (out of moves ->
// advice -> retry reopens the loadout, or home; or the advice's booster bought).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static GameProcess;

public class LoadoutTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Game = "05-Match-Three:UI/UIFramework(Clone)/MatchThree/MatchThree-Window-Group/";
    readonly List<string> logs = new List<string>();

    // A returning player at the given level, with coins, presses Play on the splash and waits out the loading screen.
    void GoHome(int level, int coins) => ArriveHome(m => { m.SetLevel(level); m.SetCoin(coins); }, logs);
    /// <summary>
    /// Windows stay in the hierarchy, and only their Canvas is turned on or off.
    /// </summary>
    static bool Shown(string window) => Find(window).GetComponent<Canvas>().enabled;

    [Fact]
    public void FooterLevelOpensTheLoadoutWithTheGoalsABoosterIsBoughtAndPlayStartsThatLevel()
    {
        GoHome(level: 2, coins: 1000);
        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        var loadout = Home + "CanvasGUILoadoutBooster(Clone)/Window/";
        Assert.True(Shown(Home + "CanvasGUILoadoutBooster(Clone)"));
        Assert.Equal("Level 2", TextOf(loadout + "Title"));
        Assert.Equal("Play", TextOf(loadout + "Play/Text"));
        var goal = Find(loadout + "Goals").transform.GetChild(0);
        Assert.NotEqual("", goal.Find("Target").GetComponent<Text>().text);

        // No flying bombs left: its toggle offers to buy some with coins.
        Assert.Equal("0", TextOf(loadout + "Boosters/DoubleFlying/Amount"));
        Assert.True(EngineHost.Click(Find(loadout + "Boosters/DoubleFlying")));
        EngineHost.Frames(15);
        Assert.True(Shown(Home + "GUIPanelNotEnoughBooster(Clone)"));
        Assert.True(EngineHost.Click(Find(Home + "GUIPanelNotEnoughBooster(Clone)/Window/Buy")));
        EngineHost.Frames(15);
        Assert.True(int.Parse(TextOf(loadout + "Boosters/DoubleFlying/Amount")) > 0);
        // The reward window shows the boosters bought; Tap to continue goes back to the loadout.
        Assert.True(Shown(Home + "Reward(Clone)"));
        // The player held none before, so the reward's amount equals the amount now held.
        Assert.Equal("x" + TextOf(loadout + "Boosters/DoubleFlying/Amount"), TextOf(Home + "Reward(Clone)/Window/Rewards/Reward(Clone)/Amount"));
        Assert.True(EngineHost.Click(Find(Home + "Reward(Clone)/Window/Continue")));
        EngineHost.Frames(15);
        Assert.False(Shown(Home + "Reward(Clone)"));
        Assert.True(Shown(Home + "CanvasGUILoadoutBooster(Clone)"));
        Assert.True(Find(loadout + "Boosters/DoubleFlying").GetComponent<Toggle>().isOn);
        // The purchase took coins, leaving less than the 1000 the player had.
        Assert.True(ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>().IsCoinEnough(1000) == false);

        Assert.True(EngineHost.Click(Find(loadout + "Play")));
        EngineHost.Frames(300);
        Assert.Equal("05-Match-Three", SceneManager.GetActiveScene().name);
        Assert.Equal("2", TextOf(Game + "CanvasGUIGame(Clone)/Top/Level"));
        var load = ProjectContext.Instance.Container.Resolve<BookKeepingMatchThreeLoadData>();
        Assert.Equal("Level 2", load.levelContentData.levelName);
        Assert.Contains(load.initBoosters, b => b.boosterType == BoosterType.DOUBLE_FLYING);
        var board = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<MatchThreeBoard>();
        // The flying bombs are placed on the board at the start, so at least two tiles are
        // explosive.
        Assert.True(board.SelectMany(c => c).Count(g => g.tile != null && g.tile.IsExplosive) >= 2);   // the two flying bombs
        // Here only exceptions fail the test; logged errors are tolerated.
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    const string Advice = Game + "CanvasGUIAdviceWindow(Clone)/Window/";

    // A new player at level 5 takes the flying bombs that its loadout gives (the home's booster tutorial picks them), plays
    // the level down to its last move and spends it, with the bombs, on a line that does not finish the goal: the
    // advice offers more flying bombs for coins.
    void LoseALevel()
    {
        GoHome(level: 5, coins: 1000);
        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        // The tutorial's hole passes the tap on to the flying bombs' toggle, which picks them.
        Assert.True(EngineHost.Click(Find("04-Environment:UI/Tutorial/EnvironmentTutorialView/MaskScaled/DoubleFlyingMask(Clone)/Hole")));
        Assert.True(EngineHost.Click(Find(Home + "CanvasGUILoadoutBooster(Clone)/Window/Play")));
        EngineHost.Frames(300);
        var container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        var game = container.Resolve<GameController>();
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);
        container.Resolve<GameRule>().currentProgress = 1;
        var board = container.Resolve<MatchThreeBoard>();
        // The first goal's colour is avoided by the swap, so the move cannot finish the goal.
        var goalColour = container.Resolve<BookKeepingMatchThreeData>().goalProgresses[0].goal.dataTarget.dataName;
        var (from, to) = AnySwap(board, goalColour);
        var camera = Camera.main;
        EngineHost.Drag(camera.WorldToScreenPoint(from.tile.transform.position), camera.WorldToScreenPoint(to.tile.transform.position));
        // Polls up to 60 × 20 = 1200 frames and stops as soon as the play-on panel shows.
        for (int f = 0; f < 60 && !Shown(Game + "GUIPanelPlayOn(Clone)"); f++) EngineHost.Frames(20);
        // Declining the play-on is what turns the game to ON_LOSE.
        Assert.True(EngineHost.Click(Find(Game + "GUIPanelPlayOn(Clone)/Window/Close")));   // no play on
        EngineHost.Frames(5);
        Assert.Equal(GameState.ON_LOSE, game.currentGameState);
        EngineHost.Frames(30);
        Assert.True(Shown(Game + "CanvasGUIAdviceWindow(Clone)"));
        Assert.Equal("Level failed", TextOf(Advice + "Title"));
        Assert.Equal("Start with two flying bombs!", TextOf(Advice + "Advice"));   // the one booster given, none left
        Assert.True(Find(Advice + "Buy/BuySection").activeInHierarchy);
        // A cost of 500 is why the buy test expects 1000 - 500 = 500 coins left.
        Assert.Equal("500", TextOf(Advice + "Buy/BuySection/Cost"));
    }

    // The advice's Close: the loadout to try again.
    void CloseTheAdvice()
    {
        Assert.True(EngineHost.Click(Find(Advice + "Close")));
        EngineHost.Frames(15);
        Assert.True(Shown(Game + "CanvasGUILoadoutBooster(Clone)"));
        Assert.Equal("Try again", TextOf(Game + "CanvasGUILoadoutBooster(Clone)/Window/Play/TryAgain"));
        Assert.False(Find(Game + "CanvasGUILoadoutBooster(Clone)/Window/Play/Text").activeInHierarchy);
    }

    [Fact]
    public void OutOfMovesShowsTheAdviceAndItsRetryPlaysTheLevelAgain()
    {
        LoseALevel();
        CloseTheAdvice();
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUILoadoutBooster(Clone)/Window/Play")));
        EngineHost.Frames(300);
        Assert.Equal("05-Match-Three", SceneManager.GetActiveScene().name);
        var game = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<GameController>();
        Assert.Equal(GameState.ON_PLAYER_CHOOSE, game.currentGameState);
        Assert.Equal("5", TextOf(Game + "CanvasGUIGame(Clone)/Top/Level"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AfterALossTheLoadoutsCloseReturnsHome()
    {
        LoseALevel();
        CloseTheAdvice();
        Assert.True(EngineHost.Click(Find(Game + "CanvasGUILoadoutBooster(Clone)/Window/Close")));
        EngineHost.Frames(300);
        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        // A lost level leaves the player's level at 5.
        Assert.Equal(5, ProjectContext.Instance.Container.Resolve<PlayerLevelProgressSystem>().GetLevelValue());
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void TheAdvicesBuyTakesItsCoinsAndTheRetrysLoadoutHasTheBoosterPicked()
    {
        LoseALevel();
        Assert.True(EngineHost.Click(Find(Advice + "Buy")));
        EngineHost.Frames(15);
        Assert.Equal(500, (int)ProjectContext.Instance.Container.Resolve<PlayerStateData>().coin.Value);
        const string flying = Game + "CanvasGUILoadoutBooster(Clone)/Window/Boosters/DoubleFlying";
        // The loss left none (the advice says so), so all 3 come from the advice's buy.
        Assert.Equal("3", TextOf(flying + "/Amount"));
        Assert.True(Find(flying).GetComponent<Toggle>().isOn);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    // A swap of neighbouring tiles that makes a line of three, of another colour than the goal's if there is one.
    static (GridTile, GridTile) AnySwap(MatchThreeBoard board, string goalColour)
    {
        // Gives the tile name at (c, r) as if a and b were swapped. It is null off the board or
        // for empty or explosive cells, so those never make a line.
        string At(GridTile a, GridTile b, int c, int r)
        {
            if (c < 0 || r < 0 || c >= board.Count || r >= board[0].Count) return null;
            var g = board[c][r];
            if (g == a) g = b; else if (g == b) g = a;
            return g.tile == null || g.tile.IsExplosive ? null : g.tile.tileData.dataName;
        }
        foreach (var a in board.SelectMany(c => c))
            foreach (var (dc, dr) in new[] { (1, 0), (0, 1) })
            {
                // Only the right and upper neighbours are tried, so each pair is visited once.
                // Pairs past the edge are skipped.
                if (a.column + dc >= board.Count || a.row + dr >= board[0].Count) continue;
                var b = board[a.column + dc][a.row + dr];
                // A line can form through either swapped tile, along either axis (d). The offsets
                // s = -2..0 put the tile at each of the three places.
                foreach (var g in new[] { a, b })
                    for (int d = 0; d < 2; d++)
                        for (int s = -2; s <= 0; s++)
                        {
                            // For example, g at column 4 with d = 0 and s = -1 checks columns 3, 4
                            // and 5 in g's row.
                            var line = Enumerable.Range(s, 3).Select(k => At(a, b, g.column + (d == 0 ? k : 0), g.row + (d == 1 ? k : 0))).ToList();
                            if (line[0] != null && line.All(x => x == line[0]) && (line[0] != goalColour || goalColour == null)) return (a, b);
                        }
            }
        // If no swap avoids the goal's colour, any colour is accepted next. Only a board with no
        // swap at all throws.
        return goalColour != null ? AnySwap(board, null) : throw new Exception("no swap on the board");
    }
}
