// Areas and days: a Fix quest mends its decoration and, as the area's last, shows the area-restored window; the
// End Day quest leads through day complete and new day to the day's rewards and the next area's nodes.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment;
using UnityEngine;
using Xunit;
using Zenject;
using static DecorateTests;
using static GameProcess;

public class AreaTests
{
    readonly List<string> logs = new List<string>();

    static bool Shown(string window) => Find(Home + window).GetComponent<Canvas>().enabled;

    [Fact]
    public void FixQuestMendsTheFountainAndShowsTheAreaRestoredWindow()
    {
        ArriveHome(Finished(3, 0, "A01-D01-01", "A01-D01-02"), logs);
        Tap(Home + "Footer(Clone)/QuestBook");
        Tap(Go, 150);
        Assert.Equal(EnvironmentStates.Fix, State);
        Assert.Equal("Fountain-1", Find("04-Environment:Environment/Areas/Area 1(Clone)/Fountain/Sprite").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Shown("AreaRestored(Clone)"));
        Tap(Home + "AreaRestored(Clone)/Window/Continue");
        Assert.False(Shown("AreaRestored(Clone)"));
        Assert.True(Shown("Dialogue(Clone)"));
        TapThroughDialogue();   // the fix's follow-up, then the End Day quest's introduction
        Assert.Equal(EnvironmentStates.Default, State);
        Assert.Equal(new[] { "A01-D01-04" }, ProjectContext.Instance.Container.Resolve<PlayerQuestData>().activeQuest.ToStringArray());
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void EndDayLeadsThroughDayCompleteAndNewDayToTheRewardsAndTheNextArea()
    {
        ArriveHome(m =>
        {
            Finished(1, 10, "A01-D01-01", "A01-D01-02", "A01-D01-03")(m);
            ProjectContext.Instance.Container.Resolve<PlayerQuestDataMutator>().SetPreviousQuestId("A01-D01-03");
        }, logs);
        var graph = AstarPath.active.data.pointGraph;
        Assert.Equal(4, graph.nodes.Count);   // area 1's nodes only
        Tap(Home + "Footer(Clone)/QuestBook");
        Tap(Go, 30);
        Assert.Equal(EnvironmentStates.EndDay, State);
        TapThroughDialogue();
        EngineHost.Frames(90);
        Assert.True(Shown("DayComplete(Clone)"));
        Tap(Home + "DayComplete(Clone)/Window/Continue", 30);
        Assert.True(Shown("NewDay(Clone)"));
        // The day's rewards of the area just finished, as claimed, are the ones reported.
        var dayRewards = new EndDayRewardData { areaIndex = 0, dayIndex = SceneContainer.Resolve<Dreamscapes.Quest.QuestSystem>().CurrentDayIndex,
            Rewards = new List<GenericReward> { new GenericReward(IAPPrizeType.COIN, 50) } };
        SceneContainer.Resolve<EndDayRewardDataContainer>().endDayRewardDataList.Add(dayRewards);
        RewardDayData reported = null;
        SceneContainer.Resolve<Fentaza.Dreamscapes.EnvironmentSignal.RewardDaySignal>().Listen(d => reported = d);
        Tap(Home + "NewDay(Clone)/Window/Continue", 120);
        Assert.Same(dayRewards.Rewards, reported.rewards);

        Assert.Equal("60", TextOf(Home + "Header(Clone)/Coin/Count"));   // the day's 50 coins
        Assert.Equal(1, (int)ProjectContext.Instance.Container.Resolve<PlayerStateData>().currentAreaProgress.Value);
        Assert.Equal(7, graph.nodes.Count);   // area 2's nodes joined
        TapThroughDialogue();   // the next day's first quest
        Assert.Equal(EnvironmentStates.Default, State);
        Assert.Equal(new[] { "A02-D02-01" }, ProjectContext.Instance.Container.Resolve<PlayerQuestData>().activeQuest.ToStringArray());
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
