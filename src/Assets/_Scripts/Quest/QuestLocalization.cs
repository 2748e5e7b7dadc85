/*
 * Looks up quest text in a dictionary keyed first by localization key, then by language. When the
 * language entry is missing or empty, it falls back to the "Debug" entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestLocalization
{

    public QuestLocalization()
    {
        this.localizationDict = new Dictionary<string, Dictionary<string, string>>();
    }

    public Dictionary<string, Dictionary<string, string>> localizationDict { get; set; }

    /// <summary>
    /// An unknown key logs an error and returns an empty string. The fallback indexes "Debug"
    /// directly, so that entry must exist or a KeyNotFoundException is thrown.
    /// </summary>
    public string GetLocalizedString(string key, string lang)
    {
        Dictionary<string, string> questWithDebugKey;
        string result = string.Empty;
        if (localizationDict.TryGetValue(key, out questWithDebugKey))
        {
            if (questWithDebugKey.TryGetValue(lang, out result))
            {
                if (string.IsNullOrEmpty(result))
                {
                    result = questWithDebugKey["Debug"];
                }


            }
            else
            {
                result = questWithDebugKey["Debug"];
            }
        }
        else
        {
            Debug.LogErrorFormat("Value not found for localization key {0}", key);
        }

        return result;

    }


}
