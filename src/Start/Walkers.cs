// The home's walkers as the 04-Environment scene holds them: the player patrols the unlocked nodes (AI_AutoPatrol
// picks a node, SignalPlayerMovement, WaypointAgentNew walks the path and, at its end, asks the patrol for the next one),
// with a character animator and the pivot that turns the fairy's place to the side it walks to; the fairy follows
// that place and, tapped, says a random line.
using Fentaza.Dreamscapes.Environment;
using Pathfinding;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using static Compose;

public static class Walkers
{
    internal static void Player(GameObject player)
    {
        player.AddComponent<Seeker>();
        var animator = Child(player, "Skeleton", typeof(SkeletonAnimation)).AddComponent<CharacterAnimatorEightDirection>();
        var pivot = Child(player, "FairyPivot");
        // The player must already have a FairyTarget child; Find gives null otherwise and the next
        // line throws.
        var fairyTarget = player.transform.Find("FairyTarget");
        // Parented to the pivot so that turning the pivot swings the fairy's place to the side the
        // player walks to.
        fairyTarget.SetParent(pivot.transform, false);
        fairyTarget.localPosition = new Vector3(0.8f, 1f, 0f);
        var agent = player.AddComponent<WaypointAgentNew>();
        EngineHost.SetField(agent, "characterAnimator", animator);
        EngineHost.SetField(agent, "fairyPivot", pivot.transform);
        agent.OnPlayerStartMoving = new UnityEvent();
        agent.OnPlayerStopMoving = new UnityEvent();
        var patrol = player.AddComponent<AI_AutoPatrol>();
        EngineHost.SetField(patrol, "recoverySpeed", 2f);
        EngineHost.SetField(patrol, "minDistance", 1f);
        // Each finished walk asks the patrol for the next node, which keeps the player patrolling.
        agent.OnPlayerStopMoving.AddListener(patrol.SearchNewPos);
    }

    internal static void Fairy(GameObject fairy)
    {
        fairy.GetComponent<FollowTarget2D>().RotateTowardsTarget = true;
        fairy.AddComponent<BoxCollider2D>();
        fairy.AddComponent<FairyInteractablePicker>();
    }
}
