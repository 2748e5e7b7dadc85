// Quests: a returning player opens the quest book and finishes a quest with stars; it leads to its follow-up dialogue.
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

/// <summary>
/// Two paths from the quest book's Clear button: with enough stars the quest finishes and its
/// dialogue follows; without, the not-enough window opens and nothing changes.
/// </summary>
public class QuestTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Go = Home + "QuestBook(Clone)/Window/Quests/QuestItem(Clone)/Panel/Clear";
    /// <summary>
    /// Handed to ArriveHome; each test ends by checking that no entry starts with Error or
    /// Exception.
    /// </summary>
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// Fails with the path named when no object takes the click, then runs the given frames (15 by
    /// default) so the next check reads the UI after it has reacted.
    /// </summary>
    static void Tap(string path, int frames = 15)
    {
        Assert.True(EngineHost.Click(Find(path)), "nothing took the click on " + path);
        EngineHost.Frames(frames);
    }

    [Fact]
    public void GoWithEnoughStarsFinishesTheQuestAndShowsItsFollowUpDialogue()
    {
        ArriveHome(DecorateTests.Finished(3, 0, "A01-D01-01"), logs);
        Tap(Home + "Footer(Clone)/QuestBook");
        // Thirty frames, twice the default, as this press goes on into the follow-up dialogue
        // checked below.
        Tap(Go, 30);

        var container = ProjectContext.Instance.Container;
        // The header text and the stored star value are both checked, so display and data must
        // agree on 2.
        Assert.Equal("2", TextOf(Home + "Header(Clone)/Star/Count"));
        Assert.Equal(2, (int)container.Resolve<PlayerStateData>().star.Value);
        Assert.Contains("A01-D01-02", container.Resolve<PlayerQuestData>().finishedQuest.Select(id => (string)id));
        // The state handler comes from the scene's container, not from the project one used above.
        var state = Object.FindObjectOfType<SceneContext>().Container.Resolve<EnvironmentStateHandler>();
        Assert.Equal(EnvironmentStates.Dialogue, state.CurrentStateEnum);
        Tap(Home + "Dialogue(Clone)/Line");   // the whole follow-up line at once
        Assert.Equal("The weeds are gone: the garden can breathe again!", TextOf(Home + "Dialogue(Clone)/Line/Text"));
        Tap(Home + "Dialogue(Clone)/Line");   // closes it: the next quest, A01-D01-03, is introduced
        Assert.Contains("A01-D01-03", container.Resolve<PlayerQuestData>().activeQuest.Select(id => (string)id));
        DecorateTests.TapThroughDialogue();   // home again
        Assert.False(Find(Home + "Dialogue(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal(EnvironmentStates.Default, state.CurrentStateEnum);
        // The finished quest must reach the file in persistentDataPath, not only the in-memory
        // list.
        Assert.Contains("A01-D01-02", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "PlayerGameQuestFinished")));   // saved
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void GoWithoutEnoughStarsShowsNotEnoughStarsAndKeepsTheQuest()
    {
        ArriveHome(m => { m.SetLevel(5); m.SetStar(0); }, logs);
        Tap(Home + "Footer(Clone)/QuestBook");
        Tap(Go);

        Assert.True(Find(Home + "NotEnoughDust(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal("Play levels to earn stars!", TextOf(Home + "NotEnoughDust(Clone)/Window/Info"));
        Assert.Equal("0", TextOf(Home + "Header(Clone)/Star/Count"));
        // No quest finished: the empty list shows the failed Go left the quest data as it was.
        Assert.Empty(ProjectContext.Instance.Container.Resolve<PlayerQuestData>().finishedQuest);
        Tap(Home + "NotEnoughDust(Clone)/Window/Close");   // back to the quest book, the quest still there
        Assert.False(Find(Home + "NotEnoughDust(Clone)").GetComponent<Canvas>().enabled);
        Assert.True(Find(Home + "QuestBook(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal(1, Find(Home + "QuestBook(Clone)/Window/Quests").transform.childCount);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
