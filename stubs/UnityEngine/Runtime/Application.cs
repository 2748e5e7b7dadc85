// Stand-in for Application, Debug, PlayerPrefs, Screen, SystemInfo, LayerMask and Gizmos of the Unity player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        internal static bool s_QuitRequested;
        /// <summary>
        /// The data folder defaults to a fixed folder under the system temp path, and Reset can
        /// replace it; Unity instead gives a per-platform, per-application path.
        /// </summary>
        static string s_DataPath = Path.Combine(Path.GetTempPath(), "unity-data");
        internal static void Reset(string dataDir) { s_DataPath = dataDir; s_QuitRequested = false; logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; focusChanged = null; lowMemory = null; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();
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
        public static string dataPath => Path.Combine(s_DataPath, "Assets");   // the app's own data, a folder of the data folder
        /// <summary>
        /// These are fixed here: isEditor is always false and isPlaying always true, whereas Unity
        /// reports whether the code runs in the editor or in play mode.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0.0";
        public static string identifier => "com.fentaza.dreamscapes";
        public static string productName => "Dreamscapes";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// This only logs the URL, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[Application.OpenURL] " + url);
        public static void Quit() => Quit(0);
        /// <summary>
        /// Quit broadcasts OnApplicationQuit and raises quitting once, but does not end the process
        /// as Unity's player does; later calls return at once.
        /// </summary>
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
    }
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        public static bool isDebugBuild => false;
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
        public static void LogWarning(object message) { if (On) Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { if (On) Write(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) { if (On) Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { if (On) Write(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) { if (On) Write(LogType.Exception, exception, null); }
        public static void LogException(Exception exception, Object context) { if (On) Write(LogType.Exception, exception, context); }
        public static void LogAssertion(object message) { if (On) Write(LogType.Assert, message, null); }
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
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => s_Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (s_Values.Remove(key)) Save(); }
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed portrait size, not the real display size that Unity reports.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "device-id.txt");
                // The id is a random value stored in the data folder on first read, unlike Unity,
                // which derives it from the device.
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
        public static string deviceModel => "Headless Player";
        public static string operatingSystem => "Android OS 10 / API-29 (headless)";
    }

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
            // An unknown name is added as a new layer while fewer than 32 exist, unlike Unity,
            // which returns -1 for a layer name that is not defined.
            int i = s_Names.IndexOf(name);
            if (i >= 0) return i;
            if (s_Names.Count >= 32) return -1;
            s_Names.Add(name);
            return s_Names.Count - 1;
        }
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
