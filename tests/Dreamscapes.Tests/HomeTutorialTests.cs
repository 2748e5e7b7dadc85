// Home tutorials: at level 2 the tutorial view leads into the decorate quest, at level 3 through edit mode into a
// re-decoration, each sequence saved as done; at a booster's level, opening the loadout shows the booster tutorial,
// which gives one of that booster and ends when it is picked.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static DecorateTests;
using static GameProcess;

public class HomeTutorialTests
{
    /// <summary>
    /// Home, Go, State, Tap and Finished come from DecorateTests through the using static.
    /// </summary>
    const string View = "04-Environment:UI/Tutorial/EnvironmentTutorialView";
    readonly List<string> logs = new List<string>();

    // A new player at level 2 with level 1's star: the first quest, the bench, is the one it buys.
    [Fact]
    public void TheDecorateTutorialLeadsToTheQuestBookAndIsSavedAsDoneWhenTheDecorationIsChosen()
    {
        // One star is enough for the first quest, the bench.
        ArriveHome(m => { m.SetLevel(2); m.SetStar(1); }, logs);
        Assert.True(Find(View).activeSelf);
        Tap(View + "/MaskScaled/QuestBookMask(Clone)/Hole");   // the tap goes through to the quest book
        Assert.True(Find(Home + "QuestBook(Clone)").GetComponent<Canvas>().enabled);
        Tap(Go, 60);
        Assert.Equal(EnvironmentStates.Decorate, State);
        HiddenAndSavedAsDone("ENVIRONMENT_DECORATE_1");
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    // At level 3, after the bench of level 2: the Decorate button, the bench's Edit button, the decorate window.
    [Fact]
    public void TheRedecorateTutorialLeadsThroughEditModeToTheDecorateWindowAndIsSavedAsDone()
    {
        ArriveHome(m =>
        {
            // Finished returns an action that is applied to the same mutator.
            Finished(0, 0, "A01-D01-01")(m);
            m.SetLevel(3);
            // The bench has a saved decoration of index 1, which gives the re-decoration something
            // to change.
            ProjectContext.Instance.Container.Resolve<PlayerDecorationDataMutator>().SaveDecorationIndex("A01-D01-01", 1);
        }, logs);
        Assert.Equal("Change a decoration!", TextOf(View + "/MaskScaled/DecorateMask(Clone)/Hint"));
        const string editMask = View + "/MaskWorld/DecorateEditMask(Clone)/EditButton/Hole";
        // The Edit mask exists but stays inactive until edit mode is entered.
        Assert.False(Find(editMask).activeSelf);   // no Edit button yet
        Tap(View + "/MaskScaled/DecorateMask(Clone)/Hole");
        Assert.Equal(EnvironmentStates.DecorateEditMode, State);
        Assert.True(Find(editMask).activeInHierarchy);   // over the bench's Edit button, which it passes the tap on to
        Tap(editMask, 60);
        Assert.Equal(EnvironmentStates.Decorate, State);
        HiddenAndSavedAsDone("ENVIRONMENT_REDECORATE_1");
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    // Each loadout booster's level gives one of it at the loadout, whose booster tutorial points at it; the tap picks it
    // (no coins taken) and ends the tutorial, saved as done.
    [Theory]
    [InlineData(3, "BoosterMask", "StripeArea", "BOOSTER_1")]
    [InlineData(4, "RainbowMask", "Rainbow", "BOOSTER_2")]
    [InlineData(5, "DoubleFlyingMask", "DoubleFlying", "BOOSTER_3")]
    public void TheLoadoutAtABoostersLevelGivesOneAndItsTutorialPicksIt(int level, string mask, string booster, string sequence)
    {
        ArriveAtBoosterLevel(level);
        // At home the view is hidden; only opening the loadout brings up the booster tutorial.
        Assert.False(Find(View).activeSelf);
        Tap(Home + "Footer(Clone)/Level");
        Assert.True(Find(View).activeSelf);
        Assert.Equal("Pick a booster before you play!", TextOf(View + "/MaskScaled/" + mask + "(Clone)/Hint"));
        var toggle = Home + "CanvasGUILoadoutBooster(Clone)/Window/Boosters/" + booster;
        // The tutorial gives one booster. Picking it leaves the amount at 1, and the coins stay at
        // the 100 set on arrival.
        Assert.Equal("1", TextOf(toggle + "/Amount"));
        Tap(View + "/MaskScaled/" + mask + "(Clone)/Hole");   // the tap goes through to the booster's toggle
        Assert.True(Find(toggle).GetComponent<Toggle>().isOn);
        Assert.Equal("1", TextOf(toggle + "/Amount"));
        Assert.Equal("100", TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.False(Find(Home + "GUIPanelNotEnoughBooster(Clone)").GetComponent<Canvas>().enabled);
        HiddenAndSavedAsDone(sequence);
        Tap(Home + "CanvasGUILoadoutBooster(Clone)/Window/Close");
        Assert.False(Find(View).activeSelf);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    // At the next start at that level the loadout opens without the tutorial, which would set the rainbows back to one.
    [Fact]
    public void AFinishedBoosterTutorialDoesNotShowAgainAndBoughtBoostersKeepTheirAmount()
    {
        // Rainbow at level 4: the tutorial gives 1 and 3 are added, so 4 are expected after the
        // restart.
        ArriveAtBoosterLevel(4);
        Tap(Home + "Footer(Clone)/Level");
        Tap(View + "/MaskScaled/RainbowMask(Clone)/Hole");
        ProjectContext.Instance.Container.Resolve<PlayerBoosterDataMutator>().AddBoosterAmount(BoosterType.RAINBOW, 3, PlayerBoosterSource.PLAYER);   // as bought
        EngineHost.Frames(15);
        // The same data folder as the previous start, with the statics reset as for a new process,
        // so only saved data carries over.
        GameProcess.Start(Application.persistentDataPath);   // a restart on the same data
        LoadSplash();
        // 200 frames, the same wait ArriveHome allows for the loading screen.
        Tap(SplashMenu + "Play", 200);
        Tap(Home + "Footer(Clone)/Level");
        Assert.False(Find(View).activeSelf);
        // 1 given by the tutorial plus 3 added makes 4. A second tutorial run would put it back at
        // 1.
        Assert.Equal("4", TextOf(Home + "CanvasGUILoadoutBooster(Clone)/Window/Boosters/Rainbow/Amount"));
    }

    // The tutorial view is hidden and the sequence is kept as done.
    static void HiddenAndSavedAsDone(string sequence)
    {
        Assert.False(Find(View).activeSelf);
        Assert.Contains(sequence, ProjectContext.Instance.Container.Resolve<PlayerTutorialData>().tutorialDoneKeys.ToStringArray());
    }

    void ArriveAtBoosterLevel(int level) => ArriveHome(m =>
    {
        m.SetLevel(level);
        m.SetCoin(100);
        // The view must be hidden on arrival (the tests check this first). The redecorate sequence
        // is cleared so it does not take the view at these levels.
        ProjectContext.Instance.Container.Resolve<PlayerTutorialDataMutator>().ClearTutorialEnvironment("ENVIRONMENT_REDECORATE_1");
    }, logs);
}
