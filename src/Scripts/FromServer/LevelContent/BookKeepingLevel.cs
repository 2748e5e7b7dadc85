/*
 * A level goal model read from JSON through JsonPathConverter, holding a map from tile id to
 * required count and a hard-level flag. GetGoals turns each map entry into a Goal by loading the
 * matching asset through AbstractAssetDataLoader.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Fentaza.Dreamscapes;
using UnityEngine;

[System.Serializable, JsonConverter(typeof(JsonPathConverter))]
public class LevelGoalModel
{
	[JsonProperty("ToMatchTileIds")]
	public Dictionary<string, int> toMatchTileIds { get; set; }
	
	[JsonProperty("IsHardLevel")]
	public bool isHardLevel { get; set; }

	public LevelContentData levelContentData;

	public List<Goal> GetGoals()
	{
		List<Goal> goals = new List<Goal>();
		
		// The keys are copied into a list, so goal order follows the dictionary's enumeration
		// order. A null map throws here.
		List<string> keys = new List<string>(toMatchTileIds.Keys);
		foreach(var key in keys)
		{
			// An id with no asset in any folder returns null, and the member accesses below then
			// throw NullReferenceException.
			var tileData = AbstractAssetDataLoader.GetData<AbstractAssetData>(key);
			
			Goal goal = new Goal();
			goal.dataTarget = tileData;
			goal.target = toMatchTileIds[key];
			goal.goalIcon = tileData.Sprite;
			goal.goalType = tileData.goalType;
			goals.Add(goal);
		}

		return goals;
	}
}

public class LevelContentData
{
	public string levelName;
	public string levelContent;

	public LevelContentData(string levelName, string levelContent)
	{
		this.levelName = levelName;
		this.levelContent = levelContent;
	}
}
