// Stand-in for small engine modules: RectTransformUtility, Assertions, Analytics, U2D.SpriteAtlas, SocialPlatforms interfaces, AndroidJava* (no Java runtime).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : new Vector2(worldPoint.x, worldPoint.y);
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            worldPoint.z = rect.position.z;
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p) && rect.rect.Contains(p);
    }

    // Java is not there in the headless player: calls answer default values and say so once per class.
    public class AndroidJavaObject : IDisposable
    {
        static readonly HashSet<string> s_Warned = new HashSet<string>();
        protected readonly string m_Class;
        public AndroidJavaObject(string className, params object[] args) { m_Class = className; Warn(className); }
        protected static void Warn(string c) { if (s_Warned.Add(c)) Debug.LogWarning("AndroidJavaObject " + c + ": no Java runtime in the headless player; calls return default values."); }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) => default;
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
    public class AndroidJavaProxy { public readonly string javaInterface; public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; } }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + (userMessage != null ? " " + userMessage : "")) { } }
    public static class Assert
    {
        public static bool raiseExceptions = false;
        static void Fail(string m, string u) { if (raiseExceptions) throw new AssertionException(m, u); Debug.LogAssertion(m + (u != null ? " " + u : "")); }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value, string message = null) { if (!(value is Object o ? o == null : value == null)) Fail("Value was not Null", message); }
        public static void IsNotNull(object value, string message = null) { if (value is Object o ? o == null : value == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " Actual: " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal: " + actual, message); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }
    public enum Gender { Male = 0, Female = 1, Unknown = 2 }
    // Local stand-in: events are accepted and not sent anywhere.
    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static bool deviceStatsEnabled { get; set; }
        public static bool limitUserTracking { get; set; }
        public static AnalyticsResult SetUserId(string userId) => AnalyticsResult.Ok;
        public static AnalyticsResult SetUserGender(Gender gender) => AnalyticsResult.Ok;
        public static AnalyticsResult SetUserBirthYear(int birthYear) => AnalyticsResult.Ok;
        public static AnalyticsResult CustomEvent(string customEventName) => AnalyticsResult.Ok;
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => AnalyticsResult.Ok;
        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position) => AnalyticsResult.Ok;
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency) => AnalyticsResult.Ok;
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature, bool usingIAPService = false) => AnalyticsResult.Ok;
        public static AnalyticsResult FlushEvents() => AnalyticsResult.Ok;
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public int spriteCount => 0;
        public bool isVariant => false;
        public string tag => name;
        public Sprite GetSprite(string name) => Sprite.Placeholder(name);
        public int GetSprites(Sprite[] sprites) => 0;
        public bool CanBindTo(Sprite sprite) => true;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
    public enum UserScope { Global = 0, FriendsOnly = 1 }
    public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }
    public struct Range { public int from, count; public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; } }
    public interface IUserProfile { string userName { get; } string id { get; } bool isFriend { get; } UserState state { get; } Texture2D image { get; } }
    public interface ILocalUser : IUserProfile { void Authenticate(Action<bool> callback); void Authenticate(Action<bool, string> callback); void LoadFriends(Action<bool> callback); IUserProfile[] friends { get; } bool authenticated { get; } bool underage { get; } }
    public interface IAchievement { void ReportProgress(Action<bool> callback); string id { get; set; } double percentCompleted { get; set; } bool completed { get; } bool hidden { get; } DateTime lastReportedDate { get; } }
    public interface IAchievementDescription { string id { get; set; } string title { get; } Texture2D image { get; } string achievedDescription { get; } string unachievedDescription { get; } bool hidden { get; } int points { get; } }
    public interface IScore { void ReportScore(Action<bool> callback); string leaderboardID { get; set; } long value { get; set; } DateTime date { get; } string formattedValue { get; } string userID { get; } int rank { get; } }
    public interface ILeaderboard { void SetUserFilter(string[] userIDs); void LoadScores(Action<bool> callback); bool loading { get; } string id { get; set; } UserScope userScope { get; set; } Range range { get; set; } TimeScope timeScope { get; set; } IScore localUserScore { get; } uint maxRange { get; } IScore[] scores { get; } string title { get; } }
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
