// Walk and meet: the player patrols the area's nodes, the fairy follows her and, tapped, says a line.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static DecorateTests;
using static GameProcess;

public class WalkTests
{
    /// <summary>
    /// Log lines gathered by ArriveHome; the end of the test checks that none starts with Error or
    /// Exception.
    /// </summary>
    readonly List<string> logs = new List<string>();

    [Fact]
    public void ThePlayerPatrolsTheFairyFollowsAndATapOnHerShowsALine()
    {
        ArriveHome(Finished(0, 0, "A01-D01-01"), logs);
        var player = Find("04-Environment:Player").transform;
        var fairy = Find("04-Environment:Fairy").transform;
        var start = player.position;
        var target = Find("04-Environment:Player/FairyPivot/FairyTarget").transform;
        var seen = new HashSet<Vector3>();
        // Twelve samples, 30 frames apart, 360 frames in all; the HashSet keeps only distinct
        // positions, so a count above 3 means the player moved between samples.
        for (int i = 0; i < 12; i++)
        {
            EngineHost.Frames(30);
            seen.Add(player.position);
            // Vector2.Distance drops the z of both positions, so only x and y are compared.
            Assert.True(Vector2.Distance(fairy.position, target.position) < 1f, fairy.position + " far from " + target.position);   // she keeps up
        }
        Assert.True(seen.Count > 3, "the player stood still at " + start);

        Assert.False(Find(Home + "Dialogue(Clone)").GetComponent<Canvas>().enabled);
        // Clicking the fairy object itself opens the dialogue; before the click the Dialogue
        // canvas is off.
        Assert.True(EngineHost.Click(Find("04-Environment:Fairy")));
        EngineHost.Frames(30);
        Assert.True(Find(Home + "Dialogue(Clone)").GetComponent<Canvas>().enabled);
        Tap(Line);
        Assert.Contains(TextOf(Line + "/Text"), new[] { "Hello there! Lovely day, isn't it?", "Let's make this place shine!" });
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
