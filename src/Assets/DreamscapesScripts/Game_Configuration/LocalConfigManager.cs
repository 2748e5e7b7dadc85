/*
 * Persists the raw app config JSON string through ES2 under a single key, and reads it back.
 * Loading tries the PlayerPrefs-backed settings first, then falls back to the file-backed legacy
 * settings. A value found in the legacy store is written again through the save queue into the
 * PlayerPrefs store, so later loads find it in the first place checked. The parse helpers turn the
 * stored string, or the bundled default text asset, into an AppConfigUnified.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using Fentaza.Dreamscapes;
using Zenject;

public class LocalConfigManager
{
    private const string APP_CONFIG_KEY = "configJson/appConfig";
    private const string VERSION_KEY = "configJson/version";

    private const string ADS_KEY = "configJson/ads";
    private const string ANALYTICS_KEY = "configJson/analytics";
    private const string BOOSTERS_KEY = "configJson/boosters";
    private const string GAMEPLAY_KEY = "configJson/gameplay";
    private const string MISC_KEY = "configJson/misc";
    private const string MULTIPLIER_KEY = "configJson/multiplier";
    
    [Inject] PlayerDataSaveQueueManager saveQueueManager;
    
    ES2Settings _legacySettings;
    ES2Settings LegacySettings
    {
        get
        {
            if (_legacySettings == null)
            {
                _legacySettings = new ES2Settings();
                _legacySettings.encrypt = true;
                _legacySettings.encryptionType = ES2Settings.EncryptionType.Obfuscate;
                _legacySettings.saveLocation = ES2Settings.SaveLocation.File;
            }
            return _legacySettings;
        }
    }
    
    ES2Settings _newSettings;
    ES2Settings NewSettings
    {
        get
        {
            if (_newSettings == null)
            {
                _newSettings = new ES2Settings();
                _newSettings.encrypt = true;
                _newSettings.encryptionType = ES2Settings.EncryptionType.Obfuscate;
                _newSettings.saveLocation = ES2Settings.SaveLocation.PlayerPrefs;
            }
            return _newSettings;
        }
    }

    /// <summary>
    /// The write is handed to the save queue under APP_CONFIG_KEY, not run inline. True only means
    /// CallSaveAction returned without throwing. False means an exception escaped from queuing, or
    /// from the save if the queue ran it at once, and that exception was logged.
    /// </summary>
    public bool SaveLocalConfig(string configJson)
    {
        try
        {
            saveQueueManager.CallSaveAction(APP_CONFIG_KEY, () =>
            {
                ES2.Save(configJson, APP_CONFIG_KEY, NewSettings);
            });
            return true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
    }
    
    /// <summary>
    /// Lookup order is the current store, then the legacy store. On false, configJson is null.
    /// </summary>
    public bool LoadLocalConfig(out string configJson)
    {
        bool isKeyExist = ES2.Exists(APP_CONFIG_KEY, NewSettings);
        if (isKeyExist)
        {
            configJson = ES2.Load<string>(APP_CONFIG_KEY, NewSettings);
            return true;
        }
        
        Debug.Log("[AppConfig] ERROR: No Local AppConfig Detected in NewSettings. Checking in LegacySettings");
        isKeyExist = ES2.Exists(APP_CONFIG_KEY, LegacySettings);
        if (isKeyExist)
        {
            configJson = ES2.Load<string>(APP_CONFIG_KEY, LegacySettings);
            // Migrates the legacy value into the PlayerPrefs store. The legacy entry itself stays.
            // The result of the save is ignored, so the legacy value is still returned with true
            // even if queuing failed.
            SaveLocalConfig(configJson);
            return true;
        }
        
        configJson = null;
        return false;
    }
    
    public AppConfigUnified LoadLocalConfigObject()
    {
        // This initial value is always replaced, because the out parameter is assigned on every
        // path of LoadLocalConfig.
        string loadJson = string.Empty;
        bool isGood = LoadLocalConfig(out loadJson);
        if (isGood)
        {
            return AppConfigParser.ParseJson(loadJson);
        }
        Debug.Log("[AppConfig] ERROR: Cannot parse null local AppConfig");
        // Null means neither store holds a config. Parsing is never attempted in that case.
        return null;
    }
    
    public string LoadDefaultConfig()
    {
        // Reads the text asset bundled under Resources. If the asset is absent, Resources.Load
        // returns null and .text throws a NullReferenceException.
        return Resources.Load<TextAsset>("Global Settings/appConfig").text;
    }
    
    public AppConfigUnified LoadDefaultConfigObject()
    {
        return AppConfigParser.ParseJson(LoadDefaultConfig());
    }
}
