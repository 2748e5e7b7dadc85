// Stand-in for small engine modules: RectTransformUtility, Assertions, Analytics, the U2D namespace, SocialPlatforms interfaces, AndroidJava* (no Java runtime).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : new Vector2(worldPoint.x, worldPoint.y);
    }

    // Java is not there in the headless player: calls answer default values and say so once per class.
    public class AndroidJavaObject : IDisposable
    {
        static readonly HashSet<string> s_Warned = new HashSet<string>();
        protected readonly string m_Class;
        public AndroidJavaObject(string className, params object[] args) { m_Class = className; Warn(className); }
        protected static void Warn(string c) { if (s_Warned.Add(c)) Debug.LogWarning("AndroidJavaObject " + c + ": no Java runtime in the headless player; calls return default values."); }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + (userMessage != null ? " " + userMessage : "")) { } }
    public static class Assert
    {
        public static bool raiseExceptions = false;
        static void Fail(string m, string u) { if (raiseExceptions) throw new AssertionException(m, u); Debug.LogAssertion(m + (u != null ? " " + u : "")); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }
    // Local stand-in: events are not sent anywhere; a transaction is recorded in unity-analytics/events.jsonl of the data folder.
    public static class Analytics
    {
        static string userId;
        public static bool deviceStatsEnabled { get; set; }
        public static AnalyticsResult SetUserId(string userId) { Analytics.userId = userId; return AnalyticsResult.Ok; }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature, bool usingIAPService = false)
        {
            var folder = System.IO.Path.Combine(Application.persistentDataPath, "unity-analytics");
            System.IO.Directory.CreateDirectory(folder);
            var line = Newtonsoft.Json.JsonConvert.SerializeObject(new { eventName = "transaction", userId, productId, amount, currency, receiptPurchaseData, signature, usingIAPService });
            System.IO.File.AppendAllText(System.IO.Path.Combine(folder, "events.jsonl"), line + "\n");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.U2D
{
    // imported by a game file that uses nothing from it
    internal static class NamespaceMarker { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement { }
    public interface IAchievementDescription { }
    public interface IScore { }
}

namespace UnityEngine
{
    // Immediate-mode GUI drawing: nothing is drawn headless; layout rects are handed out as asked.
    public static class GUI
    {
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
    }
    public static class GUILayoutUtility
    {
        public static Rect GetRect(float width, float height) => new Rect(0, 0, width, height);
    }

    public class ShaderVariantCollection : Object
    {
        public bool isWarmedUp { get; private set; }
        public void WarmUp() => isWarmedUp = true;
    }

    // Unity's remote settings, as the device keeps them: the values in RemoteSettings.json ({"key": "value"}) of the data
    // folder (Application.persistentDataPath); no server here, so with no such file or key a key answers its default.
    public static class RemoteSettings
    {
        public static string GetString(string key, string defaultValue)
        {
            var path = System.IO.Path.Combine(Application.persistentDataPath, "RemoteSettings.json");
            if (!System.IO.File.Exists(path)) return defaultValue;
            var value = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(path))[key];
            return value != null ? (string)value : defaultValue;
        }
    }
}
