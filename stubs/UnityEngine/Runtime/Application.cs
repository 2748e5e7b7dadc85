// Stand-in for Application, Debug, PlayerPrefs, Screen, SystemInfo, Handheld, LayerMask and Gizmos of the Unity player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Application
    {
        internal static bool s_QuitRequested;
        static string s_DataPath = Path.Combine(Path.GetTempPath(), "unity-data");
        internal static void Reset(string dataDir) { s_DataPath = dataDir; s_QuitRequested = false; logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; focusChanged = null; lowMemory = null; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;
        public static event Action quitting;
        public static event Action<bool> focusChanged;
        [ThreadStatic] static bool s_InLog;
        internal static void Log(string msg, string stack, LogType type)
        {
            if (s_InLog) return;
            s_InLog = true;
            try { logMessageReceived?.Invoke(msg, stack, type); logMessageReceivedThreaded?.Invoke(msg, stack, type); }
            catch (Exception e) { lock (Debug.s_Lock) Console.Out.WriteLine("Exception: " + e); }
            finally { s_InLog = false; }
        }

        public static string persistentDataPath => s_DataPath;
        public static string temporaryCachePath { get { var p = Path.Combine(s_DataPath, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath => Path.GetDirectoryName(EngineHost.ResourcesDir);
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static bool isConsolePlatform => false;
        public static bool isFocused => true;
        public static bool isBatchMode => true;
        public static string version => "1.0.0";
        public static string identifier => "com.fentaza.dreamscapes";
        public static string bundleIdentifier => identifier;
        public static string productName => "Dreamscapes";
        public static string companyName => "Fentaza";
        public static string unityVersion => "2018.4.36f1";
        public static string buildGUID => "00000000000000000000000000000000";
        public static string cloudProjectId => "";
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Store;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static bool CanStreamedLevelBeLoaded(string levelName) => Scenes.Builders.ContainsKey(levelName);
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback cb) => false;
        public static void OpenURL(string url) => Debug.Log("[Application.OpenURL] " + url);
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (s_QuitRequested) return;
            s_QuitRequested = true;
            Debug.Log("[Application.Quit] " + exitCode);
            Loop.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(object message);
        void Log(LogType logType, object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
        void LogFormat(LogType logType, string format, params object[] args);
    }
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public void Log(object message) => Log(LogType.Log, message);
        public void Log(LogType t, object message) { if (logEnabled) Debug.Write(t, message, null); }
        public void Log(string tag, object message) => Log(LogType.Log, tag + ": " + message);
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag + ": " + message);
        public void LogError(string tag, object message) => Log(LogType.Error, tag + ": " + message);
        public void LogException(Exception e) { if (logEnabled) Debug.Write(LogType.Exception, e, null); }
        public void LogFormat(LogType t, string format, params object[] args) => Log(t, string.Format(format, args));
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        public static ILogger logger => unityLogger;
        public static bool isDebugBuild => false;
        public static bool developerConsoleVisible { get; set; }
        internal static readonly object s_Lock = new object();
        internal static void Write(LogType t, object message, Object context)
        {
            string text = message is Exception ex ? ex.ToString() : message?.ToString() ?? "Null";
            string prefix = t == LogType.Log ? "" : t == LogType.Warning ? "Warning: " : t == LogType.Exception ? "Exception: " : "Error: ";
            lock (s_Lock) Console.Out.WriteLine(prefix + text);
            Application.Log(message is Exception e2 ? e2.GetType().Name + ": " + e2.Message : text, message is Exception e3 ? e3.StackTrace ?? "" : "", t);
        }
        static bool On => unityLogger.logEnabled;
        public static void Log(object message) { if (On) Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { if (On) Write(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) { if (On) Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { if (On) Write(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) { if (On) Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { if (On) Write(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) { if (On) Write(LogType.Exception, exception, null); }
        public static void LogException(Exception exception, Object context) { if (On) Write(LogType.Exception, exception, context); }
        public static void LogAssertion(object message) { if (On) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0, bool depthTest = true) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    // Player preferences, kept in PlayerPrefs.json in the data folder (written on every change).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_File;
        internal static void Load(string file)
        {
            s_File = file;
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(file)) return;
            var o = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
            foreach (var p in o.Properties())
                s_Values[p.Name] = p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Integer ? (object)(int)p.Value
                    : p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
        }
        public static void Save() { if (s_File != null) File.WriteAllText(s_File, Newtonsoft.Json.JsonConvert.SerializeObject(s_Values, Newtonsoft.Json.Formatting.Indented)); }
        static void Set(string key, object v) { s_Values[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => s_Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => s_Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (s_Values.Remove(key)) Save(); }
        public static void DeleteAll() { s_Values.Clear(); Save(); }
    }

    public struct Resolution { public int width, height, refreshRate; }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = -2;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
        public static string deviceModel => "Headless Player";
        public static string deviceName => "headless";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => "Android OS 10 / API-29 (headless)";
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "None";
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => "headless";
        public static bool supportsVibration => false;
        public static int maxTextureSize => 4096;
    }

    public static class Handheld { public static void Vibrate() { } }

    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int i = s_Names.IndexOf(name);
            if (i >= 0) return i;
            if (s_Names.Count >= 32) return -1;
            s_Names.Add(name);
            return s_Names.Count - 1;
        }
        public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Count ? s_Names[layer] : "";
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}
