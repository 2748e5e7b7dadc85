/*
 * Editor helpers that route saving and exporting an app config container through SaveConfig with
 * different flags, plus a check that a level folder path is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Zenject;
using Fentaza.Dreamscapes;

public class AppConfigEditor
{
    public static void SaveDefaultConfig(AppConfigUnifiedContainer appConfigContainer)
    {
        // Targets the Resources "Global Settings" folder under the project's Assets directory,
        // with hashing on and level folder extraction off.
        string savePath = Application.dataPath + "/@@-SOLLERIO/00-Distribution/Resources/Global Settings/";
        SaveConfig(appConfigContainer, true, false, savePath);
    }

    public static void ExportConfig(AppConfigUnifiedContainer appConfigContainer)
    {
        // Export keeps both flags on and leaves overridePath empty.
        SaveConfig(appConfigContainer, true, true);
    }

    public static void SaveConfig(AppConfigUnifiedContainer appConfigContainer, bool useHash = true, bool extractLevelFolder = true, string overridePath = "")
    {
    }

    static bool ValidateAppConfig(AppConfigUnifiedContainer appConfigContainer)
    {
        string title = "App Config Validation";
        string message = string.Empty;
        string ok = "Close";
        bool pass = true;

        // A null or empty levelFolderPath fails validation; no other field is checked.
        if (string.IsNullOrEmpty(appConfigContainer.levelFolderPath))
        {
            pass = false;
            message = "Please specify the level folder path";
        }

        return pass;
    }

    public static void CheckLevelInHashedLevelFolder(AppConfigUnifiedContainer appConfigContainer)
    {
    }

    static void CreateLevelFiles(string targetPath, List<TextAsset> textAssets, List<LevelDataManifestModel> manifestModelList)
    {
    }
}
