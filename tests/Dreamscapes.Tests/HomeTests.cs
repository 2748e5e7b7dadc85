// The home (04-Environment) comes up, its header and footer: reached from 02-Splash through 03-Loading as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static GameProcess;

/// <summary>
/// Both tests arrive home through the real splash and loading flow. The second test overrides the
/// level GoHome sets.
/// </summary>
public class HomeTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    readonly List<string> logs = new List<string>();

    // A returning player (level 5) presses Play on the splash and waits out the loading screen.
    void GoHome(Action<PlayerStateDataMutator> player = null) => ArriveHome(m => { m.SetLevel(5); player?.Invoke(m); }, logs);

    [Fact]
    public void ReturningPlayerArrivesHomeWithTheHeaderShowingCoins()
    {
        // The coin count is distinctive, so the header text can be matched exactly.
        GoHome(m => m.SetCoin(1234));

        Assert.Equal("04-Environment", SceneManager.GetActiveScene().name);
        // A count of one shows the splash and loading scenes were unloaded, not just hidden.
        Assert.Equal(1, SceneManager.sceneCount);   // splash and loading screen gone
        Assert.True(Find(Home + "Header(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal("1234", TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.NotNull(Find("04-Environment:Environment/Areas/Area 1(Clone)"));
        // The state handler belongs to the scene's container, not ProjectContext.
        Assert.Equal(EnvironmentStates.Default,
            UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<EnvironmentStateHandler>().CurrentStateEnum);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void HeaderShowsLivesCoinsStarsAndFooterOpensTheLoadoutAndTheQuestBook()
    {
        // GoHome sets level 5 before invoking this action, so the level ends up at 2.
        GoHome(m => { m.SetLevel(2); m.SetLife(3); m.SetCoin(250); m.SetStar(7); });
        var container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        var ui = container.Resolve<Fentaza.Dreamscapes.UI.UIModel>();

        Assert.Equal("3", TextOf(Home + "Header(Clone)/Life/Count"));
        Assert.Equal("250", TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.Equal("7", TextOf(Home + "Header(Clone)/Star/Count"));
        // The footer's number is the player's current level.
        Assert.Equal("2", TextOf(Home + "Footer(Clone)/Level/Number"));

        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/Level")));
        EngineHost.Frames(15);
        // A loadout for "Level 2" shows the footer opens the level the player is on.
        Assert.Equal(Fentaza.Dreamscapes.UI.EnumState.Generic_Loadout, ui.activeState.Name);   // the loadout of the next level is asked for
        Assert.Equal("Level 2", ProjectContext.Instance.Container.Resolve<BookKeepingMatchThreeLoadData>().currentLoadoutData.levelGoalModel.levelContentData.levelName);
        // The loadout is popped through UIEvent directly rather than with a close button, which
        // brings back MainMenu.
        container.Resolve<Fentaza.Dreamscapes.UI.UIEvent>().TriggerChangeActiveState(Fentaza.Dreamscapes.UI.EnumButtonBehavior.PopState);
        EngineHost.Frames(15);
        Assert.Equal(Fentaza.Dreamscapes.UI.EnumState.MainMenu, ui.activeState.Name);

        Assert.True(EngineHost.Click(Find(Home + "Footer(Clone)/QuestBook")));
        EngineHost.Frames(15);
        Assert.True(Find(Home + "QuestBook(Clone)").GetComponent<Canvas>().enabled);
        // Exactly one quest row is expected.
        Assert.Equal(1, Find(Home + "QuestBook(Clone)/Window/Quests").transform.childCount);   // the active quest of Quest.json
        Assert.True(EngineHost.Click(Find(Home + "QuestBook(Clone)/Window/Close")));
        EngineHost.Frames(15);
        Assert.False(Find(Home + "QuestBook(Clone)").GetComponent<Canvas>().enabled);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
