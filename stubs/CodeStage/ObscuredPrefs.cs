// Stand-in for CodeStage AntiCheat (CodeStage.AntiCheat.Storage): ObscuredPrefs over PlayerPrefs (the game only imports the namespace).
using UnityEngine;

namespace CodeStage.AntiCheat.Storage
{
    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
    }
}
