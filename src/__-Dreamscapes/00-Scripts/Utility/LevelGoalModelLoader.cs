/*
 * Loads a level's goal model by number or by ID, reading raw level JSON and handing it to
 * LevelGoalModelParser. Numbers go through the remote manifest list when it has entries, and
 * otherwise through LevelDataContainer's bundled text assets. IDs always go through
 * LevelConfigManager.
 */
using System;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

public class LevelGoalModelLoader
{
    [Inject]
    private BookKeepingLoadData bookKeepingLoadData;

    [Inject]
    private LevelConfigManager levelConfigManager;

    private int lastCachedLevelNumber;

    private LevelGoalModel lastCachedGoalModel;

    public LevelGoalModel GetLevelFromLevelNumber(int levelNumber)
    {
        // The cached model is returned only when the number matches and a model is held.
        if (levelNumber == this.lastCachedLevelNumber && this.lastCachedGoalModel != null)
        {
            return this.lastCachedGoalModel;
        }

        LevelGoalModel goalModel = null;

        bool useRemoteManifestLogic = this.bookKeepingLoadData.levelDataManifestContainer != null && this.bookKeepingLoadData.levelDataManifestContainer.Count > 0;

        string content = string.Empty;
        string levelID = string.Empty;

        if (useRemoteManifestLogic)
        {
            // Level numbers are 1-based: level 1 reads manifest entry 0, and a number above the
            // manifest count leaves content empty, so null is returned.
            if (levelNumber <= this.bookKeepingLoadData.levelDataManifestContainer.Count)
            {
                LevelDataManifestModel levelDataManifestModel = this.bookKeepingLoadData.levelDataManifestContainer[levelNumber - 1];
                levelID = levelDataManifestModel.levelID;
                content = this.levelConfigManager.LoadLevelContent(levelDataManifestModel.levelID);
            }
        }
        else
        {
            TextAsset levelTextAsset = LevelDataContainer.GetLevelTextFromLevelNumber(levelNumber);
            if (levelTextAsset != null)
            {
                // The asset name serves as the level ID passed to the parser.
                levelID = levelTextAsset.name;
                content = levelTextAsset.text;
            }
        }

        if (string.IsNullOrEmpty(content) == false)
        {
            goalModel = LevelGoalModelParser.ParseLevelGoalModel(levelID, content);
        }

        return goalModel;
    }

    public LevelGoalModel GetLevelFromLevelID(string levelID)
    {
        string content = this.levelConfigManager.LoadLevelContent(levelID);
        // Null or empty content returns null without parsing.
        if (string.IsNullOrEmpty(content))
        {
            return null;
        }

        LevelGoalModel goalModel = LevelGoalModelParser.ParseLevelGoalModel(levelID, content);
        return goalModel;
    }
}
