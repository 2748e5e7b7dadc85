// Decorate: a Decorate quest from the book opens the decorate window; a choice and Confirm show that decoration, it
// is saved and back after a restart; re-decorating from the main menu's edit mode costs coins.
using System.Collections.Generic;
using System.IO;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static GameProcess;

/// <summary>
/// Each test starts a new player through ArriveHome and drives the game only by taps and frames,
/// reading what is shown through scene-qualified hierarchy paths. The path constants and helpers
/// are internal because HomeTutorialTests imports them with using static.
/// </summary>
public class DecorateTests
{
    /// <summary>
    /// Paths take the form "scene:hierarchy path". Everything below resolves under the main-menu
    /// window group of the 04-Environment UI.
    /// </summary>
    internal const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    internal const string Go = Home + "QuestBook(Clone)/Window/Quests/QuestItem(Clone)/Panel/Clear";
    internal const string Line = Home + "Dialogue(Clone)/Line";
    const string Decorate = Home + "Decorate(Clone)/";
    const string Bench = "04-Environment:Environment/Areas/Area 1(Clone)/Bench/Sprite";
    const string Amelia = "04-Environment:Amelia(Clone)";
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// The assertion fails the test when no object took the click. The frames that follow, 15 by
    /// default, let the UI react before the next assertion reads it.
    /// </summary>
    internal static void Tap(string path, int frames = 15)
    {
        Assert.True(EngineHost.Click(Find(path)), "nothing took the click on " + path);
        EngineHost.Frames(frames);
    }

    // Taps the dialogue's line until it closes.
    internal static void TapThroughDialogue()
    {
        // The dialogue is hidden by disabling its Canvas, so the loop checks Canvas.enabled. The
        // cap of 20 taps keeps a dialogue that never closes from looping forever.
        for (int i = 0; i < 20 && Find(Home + "Dialogue(Clone)").GetComponent<Canvas>().enabled; i++) Tap(Line);
    }

    /// <summary>
    /// This is resolved from the active scene's SceneContext, not ProjectContext, so it only works
    /// once 04-Environment is loaded.
    /// </summary>
    internal static EnvironmentStates State => Object.FindObjectOfType<SceneContext>().Container.Resolve<EnvironmentStateHandler>().CurrentStateEnum;

    // A player who has finished the given quests.
    internal static System.Action<PlayerStateDataMutator> Finished(int stars, int coins, params string[] quests) => m =>
    {
        // The level is always 5, whatever the quests. This action is run as ArriveHome's player
        // setup, before the splash loads.
        m.SetLevel(5); m.SetStar(stars); m.SetCoin(coins);
        // The finished quests live in a separate mutator from ProjectContext. With no names
        // passed, the collection is empty and the first quest stays active.
        ProjectContext.Instance.Container.Resolve<PlayerQuestDataMutator>().SetFinishedQuest(new ObscuredStringReactiveCollection(quests));
    };

    /// <summary>
    /// The null-conditional gives null when no sprite is set, so a comparison fails as a mismatch
    /// instead of throwing.
    /// </summary>
    static string SpriteOf(string path) => Find(path).GetComponent<SpriteRenderer>().sprite?.name;

    [Fact]
    public void DecorateQuestPicksAVariantThatIsShownAndComesBackAfterARestart()
    {
        // Three stars and 100 coins, with no quest finished, so the bench quest is the active one.
        ArriveHome(Finished(3, 100), logs);
        Assert.True(Find(Amelia).activeSelf);   // the quest's NPC is there while it is active
        Tap(Home + "Footer(Clone)/QuestBook");
        Tap(Go, 120);
        Assert.Equal(EnvironmentStates.Decorate, State);
        Assert.True(Find(Decorate).GetComponent<Canvas>().enabled);
        Assert.Equal("Stone bench", TextOf(Decorate + "Items/Item2/Text"));
        // The double negative passes only when Item3 is active, meaning a third variant is
        // offered.
        Assert.False(Find(Decorate + "Items/Item3").activeSelf == false);

        Tap(Decorate + "Items/Item2");
        Assert.Equal("Bench-2", SpriteOf(Bench));
        // Confirming spends the quest's star: 3 becomes 2.
        Tap(Decorate + "Confirm", 200);
        Assert.Equal("2", TextOf(Home + "Header(Clone)/Star/Count"));
        Assert.Equal("100", TextOf(Home + "Header(Clone)/Coin/Count"));   // the quest's own decoration is free
        TapThroughDialogue();
        Assert.Equal(EnvironmentStates.Default, State);
        Assert.Equal("Bench-2", SpriteOf(Bench));
        Assert.False(Find(Amelia).activeSelf);   // and gone after
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));

        GameProcess.Start(Application.persistentDataPath);   // a restart on the same data
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        // The splash is loaded here without LoadSplash, so no daily-reward claim is hooked on
        // log-in for this run.
        Tap(SplashMenu + "Play", 200);
        Assert.Equal("Bench-2", SpriteOf(Bench));
    }

    [Fact]
    public void RedecorateFromEditModeBuysAnotherVariantWithCoins()
    {
        ArriveHome(m =>
        {
            // No stars and 20 coins, with both bench quests finished, so the decorate quest does
            // not reopen.
            Finished(0, 20, "A01-D01-01", "A01-D01-02")(m);
            // Indices are zero-based: index 0 is Item1 and shows Bench-1, and Item3 later saves as
            // 2 and shows Bench-3.
            ProjectContext.Instance.Container.Resolve<PlayerDecorationDataMutator>().SaveDecorationIndex("A01-D01-01", 0);
        }, logs);
        Assert.Equal("Bench-1", SpriteOf(Bench));
        Tap(Home + "MainMenu(Clone)/Decorate");
        Assert.Equal(EnvironmentStates.DecorateEditMode, State);
        Tap("04-Environment:DecorateEditViewModel(Clone)/DecorateEditButton(Clone)/Edit", 60);
        Assert.Equal(EnvironmentStates.Decorate, State);
        Assert.Equal("", TextOf(Decorate + "Items/Item1/Price"));   // the one in place is owned
        // The price is read from the window, not hard-coded. It must exceed the 20 coins for the
        // shop branch below.
        int price = int.Parse(TextOf(Decorate + "Items/Item3/Price"));
        Tap(Decorate + "Items/Item3");
        Tap(Decorate + "Confirm", 30);   // too few coins: the shop
        Assert.True(Find(Home + "Shop(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal(EnvironmentStates.Decorate, State);
        Tap(Home + "Shop(Clone)/Window/Close");
        ProjectContext.Instance.Container.Resolve<PlayerStateDataMutator>().SetCoin(500);   // as if bought there
        Tap(Decorate + "Confirm", 90);
        // Coins fall from 500 by exactly the price read from Item3's label.
        Assert.Equal((500 - price).ToString(), TextOf(Home + "Header(Clone)/Coin/Count"));
        Assert.Equal("Bench-3", SpriteOf(Bench));
        // A purchase started from edit mode returns to edit mode, not to Default.
        Assert.Equal(EnvironmentStates.DecorateEditMode, State);
        Tap(Home + "DecorateEdit(Clone)/Back");
        Assert.Equal(EnvironmentStates.Default, State);
        Assert.Equal(2, ProjectContext.Instance.Container.Resolve<PlayerDecorationDataMutator>().GetDecorationIndex("A01-D01-01"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
