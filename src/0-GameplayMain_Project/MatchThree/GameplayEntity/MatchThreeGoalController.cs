/*
 * Tracks match-three goal progress, which is held in the shared BookKeepingMatchThreeData.
 * Initialize subscribes to the goal-object despawn signal and the tile spawn signal, and Dispose
 * removes the same two handlers, so the two calls must come in pairs. Each despawned goal object
 * adds one progress to every goal whose target equals it. A spawned tile that matches a CLEAR_TILE
 * goal raises that goal's target by one and fires a refresh with the goal's data target. CheckWin
 * reports whether every goal progress is complete.
 */
using System;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;

public class MatchThreeGoalController : IInitializable, IDisposable
{
    [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject] private GoalObjectSignal _goalObjectDespawnedSignal;
    [Inject] private TileSpawnedSignal tileSpawnedSignal;
    [Inject] private GoalRefreshSignal goalRefreshSignal;

    public void Initialize()
    {
        _goalObjectDespawnedSignal.Listen(CheckGoalObject);
        tileSpawnedSignal.Listen(HandleTileSpawnedSignal);
    }

    public void Dispose()
    {
        _goalObjectDespawnedSignal.Unlisten(CheckGoalObject);
        tileSpawnedSignal.Unlisten(HandleTileSpawnedSignal);
    }

    /// <summary>
    /// Returns true for an empty goal list, because the loop never clears the flag.
    /// </summary>
    public bool CheckWin()
    {
        bool result = true;
        var listCount = bookKeepingMatchThreeData.goalProgresses.Count;

        for(int i = 0; i < listCount; i++)
        {
            if(!bookKeepingMatchThreeData.goalProgresses[i].IsCompleted)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    private void HandleTileSpawnedSignal(Tile tile)
    {
        if(tile.entityBehaviourData != null && tile.entityBehaviourData.entityData != null)
        {
            var listCount = bookKeepingMatchThreeData.goalProgresses.Count;

            for(int i = 0; i < listCount; i++)
            {
                if (bookKeepingMatchThreeData.goalProgresses[i].goal.goalType == GoalType.CLEAR_TILE &&
                    bookKeepingMatchThreeData.goalProgresses[i].IsGoalObjectEqual(tile.entityBehaviourData.entityData))
                {
                    // Raising the target rather than the progress means each newly spawned
                    // matching tile must also be cleared before the goal completes.
                    bookKeepingMatchThreeData.goalProgresses[i].AddTarget(1);

                    goalRefreshSignal.Fire(bookKeepingMatchThreeData.goalProgresses[i].goal.dataTarget);
                }
            }
        }
    }

    private void CheckGoalObject(IGoalObject goalObj)
    {
        var listCount = bookKeepingMatchThreeData.goalProgresses.Count;

        for (int i = 0; i < listCount; i++)
        {
            bookKeepingMatchThreeData.goalProgresses[i].CheckGoalObject(goalObj);
        }
        
    }
}
