/*
 * Tile goal whose description is "X count" for CHECK_TILE goals and empty for any other type.
 */
using UnityEngine;

public class GoalTile : Goal
{
    public TileData tileTarget;

    public GoalTile()
    {

    }

    public override string GetGoalDescription()
    {
        string result = string.Empty;

        if (goalType == GoalType.CHECK_TILE)
        {
            result = string.Format("X {0:0}", target);
        }

        return result;
    }
}
