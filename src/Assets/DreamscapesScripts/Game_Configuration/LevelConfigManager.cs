// Level files: stores downloaded ones in the data folder and loads a level by id (stored file, else Resources/Data/Hashed-Levels).
using System.IO;
using UnityEngine;

public class LevelConfigManager
{
    private const string LevelFolder = "Levels";
    private const string ResourcesLevelPath = "Data/Hashed-Levels/";

    private string FolderPath
    {
        // Resolves to persistentDataPath/Levels and is rebuilt on each use, so nothing is cached
        // between calls.
        get { return Path.Combine(Application.persistentDataPath, LevelFolder); }
    }

    private string GetFilePath(string levelID)
    {
        return Path.Combine(FolderPath, levelID + ".json");
    }

    public bool LevelDataExists(string levelID)
    {
        // A null or empty id counts as absent and is never turned into a path.
        return !string.IsNullOrEmpty(levelID) && File.Exists(GetFilePath(levelID));
    }

    public void SaveLevelData(string levelID, string levelData)
    {
        if (string.IsNullOrEmpty(levelID))
            return;
        // CreateDirectory does nothing when the folder already exists, so the first save creates
        // it. A null levelData writes an empty file instead of failing.
        Directory.CreateDirectory(FolderPath);
        File.WriteAllText(GetFilePath(levelID), levelData ?? string.Empty);
    }

    public void RemoveLevelData(string levelID)
    {
        if (LevelDataExists(levelID))
            File.Delete(GetFilePath(levelID));
    }

    public string LoadLevelContent(string levelID)
    {
        if (string.IsNullOrEmpty(levelID))
            return null;
        // A stored file takes precedence over the bundled one with the same id. The Resources path
        // has no extension, e.g. Data/Hashed-Levels/ plus the id. The method returns null when
        // neither exists.
        if (LevelDataExists(levelID))
            return File.ReadAllText(GetFilePath(levelID));
        var textAsset = Resources.Load<TextAsset>(ResourcesLevelPath + levelID);
        return textAsset != null ? textAsset.text : null;
    }
}
