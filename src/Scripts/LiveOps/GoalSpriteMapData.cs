// The goal icon overrides for goal objects.
using System.Collections.Generic;
using UnityEngine;

public class GoalSpriteMapData : ScriptableObject
{
    public List<GoalObjectSpriteData> goalObjectSpriteDatas = new List<GoalObjectSpriteData>();

    /// <summary>
    /// Returns the first entry whose goal object equals the given one, skipping null entries; gives
    /// null when nothing matches or when the goal object or list is null.
    /// </summary>
    public GoalObjectSpriteData GetGoalObjectData(AbstractAssetData goalObject)
    {
        if (goalObject == null || goalObjectSpriteDatas == null)
            return null;
        return goalObjectSpriteDatas.Find(x => x != null && x.goalObject == goalObject);
    }
}
