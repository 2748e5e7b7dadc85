/*
 * Resolves a level number or level ID into level content or parsed LevelData. When the bookkeeping
 * manifest list is non-empty, level number N reads entry N - 1. That entry's level ID is then
 * loaded through LevelConfigManager and parsed by LevelDataContainer. With no manifest, lookups by
 * number go straight to LevelDataContainer's own by-number methods.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;
using Newtonsoft.Json;
using Fentaza.Dreamscapes;

public class LevelDataLoader
{
    [Inject] private BookKeepingLoadData bookKeepingLoadData;
    [Inject] private LevelConfigManager levelConfigManager;
    private int lastCachedLevelNumber;
    private LevelData lastCachedLevelData;

    public LevelContentData GetLevelContentFromLevelNumber(int levelNumber)
    {
        // Returned with empty name and content when the number is past the end of the manifest, or
        // when no bundled asset is found.
        var levelContentData = new LevelContentData(string.Empty, string.Empty);

        var loadFromLevelManifestData = bookKeepingLoadData.levelDataManifestContainer != null && bookKeepingLoadData.levelDataManifestContainer.Count > 0;
        if (loadFromLevelManifestData)
        {
            // Only the upper bound is checked, so level numbers start at 1. Example: with 20
            // manifest entries, level 20 reads index 19 and level 21 returns the empty content.
            // Level 0 would index -1, and the List indexer throws.
            if (levelNumber - 1 < bookKeepingLoadData.levelDataManifestContainer.Count)
            {
                var levelRow = bookKeepingLoadData.levelDataManifestContainer[levelNumber - 1];
                levelContentData.levelName = levelRow.levelID;
                levelContentData.levelContent = levelConfigManager.LoadLevelContent(levelRow.levelID);
            }
        }
        else
        {
            // Fallback when the manifest is null or empty. The content comes from
            // LevelDataContainer's by-number text asset, and the asset's name is used as the level
            // name.
            TextAsset levelTextAsset = LevelDataContainer.GetLevelTextFromLevelNumber(levelNumber);
            if (levelTextAsset != null)
            {
                levelContentData.levelName = levelTextAsset.name;
                levelContentData.levelContent = levelTextAsset.text;
            }
        }

        return levelContentData;
    }

    public LevelData GetLevelFromLevelNumber(int levelNumber)
    {
        if (levelNumber == lastCachedLevelNumber && lastCachedLevelData != null)
        {
            return lastCachedLevelData;
        }
 
        LevelData levelData = null;

        var loadFromLevelManifestData = bookKeepingLoadData.levelDataManifestContainer != null && bookKeepingLoadData.levelDataManifestContainer.Count > 0;
        if (loadFromLevelManifestData)
        {
            if (levelNumber - 1 < bookKeepingLoadData.levelDataManifestContainer.Count)
            {
                var levelRow = bookKeepingLoadData.levelDataManifestContainer[levelNumber - 1];
                var levelRawJson = levelConfigManager.LoadLevelContent(levelRow.levelID);
                levelData = LevelDataContainer.GetLevelData(levelRow.levelID, levelRawJson);
            }
        }
        else
        {
            levelData = LevelDataContainer.GetLevelFromLevelNumber(levelNumber);
        }

        // Null when the level number is past the end of the manifest.
        return levelData;
    }

    public LevelData GetLevelFromLevelID(string levelID)
    {
        var levelRawJson = levelConfigManager.LoadLevelContent(levelID);
        // A missing or empty stored level gives null, and no parse is attempted.
        if (string.IsNullOrEmpty(levelRawJson)) return null;

        var levelData = LevelDataContainer.GetLevelData(levelID, levelRawJson);
        return levelData;
    }
}
