// Coming Soon: the footer's Play past the last shipped level and its quest book after the last quest open it with
// that reason's note; Close goes back home.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class ComingSoonTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Window = Home + "ComingSoon(Clone)/Window/";
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// Checks the Canvas's enabled flag, not whether the object is active, so a hidden window can
    /// still be found and reported as not shown.
    /// </summary>
    static bool Shown(string path) => Find(path).GetComponent<Canvas>().enabled;

    /// <summary>
    /// The 15 frames let a window finish showing or hiding before the checks that follow.
    /// </summary>
    void Tap(string path)
    {
        Assert.True(EngineHost.Click(Find(path)));
        EngineHost.Frames(15);
    }

    [Fact]
    public void PlayAfterTheLastLevelAndTheQuestBookAfterTheLastQuestShowComingSoon()
    {
        ArriveHome(m =>
        {
            // The quest state is set in the same setup, so home opens with both reasons already
            // true.
            m.SetLevel(ShippedLevels.Count + 1);   // past the last shipped level
            var quests = ProjectContext.Instance.Container.Resolve<PlayerQuestDataMutator>();
            var shipped = Resources.Load<TextAsset>("Quest/Quests/Quest").text;   // every shipped quest finished
            // The regex takes every questID value from the quest asset's text, e.g. "questID":
            // "A01-D01-01" gives A01-D01-01; it expects exactly one space after the colon, and the
            // HashSet drops any repeats.
            quests.SetFinishedQuest(new HashSet<string>(Regex.Matches(shipped, "\"questID\": \"([^\"]+)\"").Select(x => x.Groups[1].Value)));
            // With no active quest left, the quest book has nothing to list.
            quests.SetActiveQuest(new List<string>());
        }, logs);
        Tap(Home + "Footer(Clone)/Level");
        Assert.True(Shown(Home + "ComingSoon(Clone)"));
        // InfoLevel and InfoQuest are the two reason notes; only the one for the reason that
        // opened the window is active.
        Assert.True(Find(Window + "InfoLevel").activeSelf);
        Assert.False(Find(Window + "InfoQuest").activeSelf);
        Tap(Window + "Close");
        Assert.False(Shown(Home + "ComingSoon(Clone)"));
        // Close returns home without opening the level's loadout.
        Assert.False(Shown(Home + "CanvasGUILoadoutBooster(Clone)"));

        Tap(Home + "Footer(Clone)/QuestBook");
        Assert.True(Shown(Home + "ComingSoon(Clone)"));
        Assert.True(Find(Window + "InfoQuest").activeSelf);
        Assert.False(Find(Window + "InfoLevel").activeSelf);
        // Coming Soon opens instead of the quest book, which stays hidden.
        Assert.False(Shown(Home + "QuestBook(Clone)"));
        Tap(Window + "Close");
        Assert.False(Shown(Home + "ComingSoon(Clone)"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
