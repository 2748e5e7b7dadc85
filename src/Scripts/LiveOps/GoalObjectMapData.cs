// The pop-object settings for each goal object, with a default for the others.
using System.Collections.Generic;
using UnityEngine;

public class GoalObjectMapData : ScriptableObject
{
    public GoalObjectData defaultGoalObjectData;
    public List<GoalObjectData> goalObjectDatas = new List<GoalObjectData>();

    public GoalObjectData GetGoalObjectData(AbstractAssetData goalObject)
    {
        if (goalObject == null || goalObjectDatas == null)
            return null;
        return goalObjectDatas.Find(x => x != null && x.goalObject == goalObject);
    }
}
