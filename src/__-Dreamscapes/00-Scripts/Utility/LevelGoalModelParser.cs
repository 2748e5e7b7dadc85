/*
 * Deserializes level JSON into a LevelGoalModel and attaches the level name and raw JSON as its
 * LevelContentData.
 */
using UnityEngine;
using Newtonsoft.Json;
using Fentaza.Dreamscapes;

public class LevelGoalModelParser
{
    public static LevelGoalModel ParseLevelGoalModel(string levelName, string content)
    {
        LevelGoalModel levelGoalModel = JsonConvert.DeserializeObject<LevelGoalModel>(content);
        levelGoalModel.levelContentData = new LevelContentData(levelName, content);
        return levelGoalModel;
    }
}
