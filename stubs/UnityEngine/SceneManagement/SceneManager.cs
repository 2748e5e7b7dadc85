// Stand-in for UnityEngine.SceneManagement: scenes built by registered compositions, loaded single/additive/async at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int s_Handle;
        public readonly int handle = ++s_Handle;
        public string name;
        public int buildIndex = -1;
        public bool isLoaded, isAsset, building;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    // Book-keeping of scenes and their root objects.
    internal static class Scenes
    {
        internal static List<SceneData> Loaded = new List<SceneData>();
        internal static SceneData DontDestroy, Asset, Active, Building;
        internal static int BuildingPrefab;
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<string> BuildOrder = new List<string>();
        internal static readonly List<(string name, SceneManagement.LoadSceneMode mode, AsyncOperation op, SceneData unload)> Pending = new List<(string, SceneManagement.LoadSceneMode, AsyncOperation, SceneData)>();
        internal static bool FirstLoadDone;
        static Scenes() { Reset(); }

        internal static void Reset()
        {
            var old = Loaded.Append(DontDestroy).Append(Asset).Where(s => s != null).ToList();
            foreach (var s in old) s.isLoaded = false;
            Loaded = new List<SceneData>();
            DontDestroy = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            Asset = new SceneData { name = "(assets)", isAsset = true };
            Active = new SceneData { name = "Untitled", isLoaded = true };
            Loaded.Add(Active);
            Building = null; BuildingPrefab = 0; Pending.Clear(); FirstLoadDone = false;
            // the previous world ends as at quit: OnDisable/OnDestroy, so statics holding its objects see them destroyed
            foreach (var r in old.SelectMany(s => s.roots).ToList()) Loop.DestroyNow(r);
        }
        internal static SceneData CreationTarget => BuildingPrefab > 0 ? Asset : Building ?? Active;
        internal static void AddRoot(GameObject go, SceneData s) { go.m_Scene = s; s.roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { go.m_Scene?.roots.Remove(go); go.m_Scene = null; }
        internal static void MoveRoot(GameObject go, SceneData s) { if (go.m_Scene == s) return; RemoveRoot(go); AddRoot(go, s); }
        internal static IEnumerable<SceneData> LiveScenes() => Loaded.Where(s => !s.building).Append(DontDestroy).ToList();
        internal static IEnumerable<GameObject> LoadedRoots() => LiveScenes().SelectMany(s => s.roots.ToArray());
        internal static IEnumerable<GameObject> AllLiveObjects() => LoadedRoots().SelectMany(Tree);
        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.m_Children.ToArray()) foreach (var x in Tree(c.gameObject)) yield return x;
        }

        internal static void ProcessPending()
        {
            var ops = Pending.ToList();
            Pending.Clear();
            foreach (var p in ops)
            {
                if (p.unload != null) { Unload(p.unload); p.op?.Finish(); continue; }
                if (p.op != null && !p.op.allowSceneActivation) { p.op.m_Progress = 0.9f; Pending.Add(p); continue; }
                Load(p.name, p.mode);
                p.op?.Finish();
            }
        }

        static void Load(string name, SceneManagement.LoadSceneMode mode)
        {
            if (mode == SceneManagement.LoadSceneMode.Single)
                foreach (var s in Loaded.ToList()) Unload(s);
            var scene = new SceneData { name = name, buildIndex = BuildOrder.IndexOf(name), building = true };
            Loaded.Add(scene);
            var prevBuilding = Building;
            Building = scene;
            // A scene is made by running the Action registered under its name in Builders, not
            // from a scene asset as in Unity. An exception in it is logged, and the scene still
            // counts as loaded with whatever roots it got by then.
            try { Builders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Building = prevBuilding; scene.building = false; scene.isLoaded = true; }
            var old = Active;
            if (mode == SceneManagement.LoadSceneMode.Single || Active == null || !Active.isLoaded) Active = scene;
            Loop.AwakenBatch(scene.roots.Concat(DontDestroy.roots).ToArray());
            if (old != Active) SceneManagement.SceneManager.RaiseActive(new SceneManagement.Scene(old), new SceneManagement.Scene(Active));
            SceneManagement.SceneManager.RaiseLoaded(new SceneManagement.Scene(scene), mode);
            if (!FirstLoadDone) { FirstLoadDone = true; EngineHost.RunInitializers(false); }
        }

        internal static void Unload(SceneData s)
        {
            if (!Loaded.Contains(s)) return;
            foreach (var r in s.roots.ToArray()) Loop.DestroyNow(r);
            s.isLoaded = false;
            Loaded.Remove(s);
            if (Active == s) Active = Loaded.FirstOrDefault();
            SceneManagement.SceneManager.RaiseUnloaded(new SceneManagement.Scene(s));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData d) { m_Data = d; }
        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;
        public GameObject[] GetRootGameObjects() => m_Data?.roots.ToArray() ?? new GameObject[0];
        public bool Equals(Scene other) => m_Data == other.m_Data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        internal static void RaiseActive(Scene a, Scene b) => Safe(() => activeSceneChanged?.Invoke(a, b));
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => Safe(() => sceneLoaded?.Invoke(s, m));
        internal static void RaiseUnloaded(Scene s) => Safe(() => sceneUnloaded?.Invoke(s));
        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }

        public static int sceneCount => Scenes.Loaded.Count;
        public static Scene GetActiveScene() => new Scene(Scenes.Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.isLoaded || !Scenes.Loaded.Contains(scene.m_Data)) return false;
            var old = Scenes.Active; Scenes.Active = scene.m_Data;
            if (old != scene.m_Data) activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(Scenes.Loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(Scenes.Loaded.FirstOrDefault(s => s.name == name || s.name == System.IO.Path.GetFileNameWithoutExtension(name ?? "")));

        static string NameOf(int index) => index >= 0 && index < Scenes.BuildOrder.Count ? Scenes.BuildOrder[index] : "#" + index;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneName, mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneName, mode, new AsyncOperation());
        static AsyncOperation Queue(string name, LoadSceneMode mode, AsyncOperation op)
        {
            name = System.IO.Path.GetFileNameWithoutExtension(name ?? "");
            if (!Scenes.Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            Scenes.Pending.Add((name, mode, op, null));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        /// <summary>
        /// The options argument is ignored here. Unlike Unity, no check stops the last loaded scene
        /// from being unloaded. The unload itself happens in Scenes.ProcessPending at the next
        /// frame.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options = UnloadSceneOptions.None)
        {
            if (scene.m_Data == null || !scene.m_Data.isLoaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            Scenes.Pending.Add((scene.name, LoadSceneMode.Additive, op, scene.m_Data));
            return op;
        }
    }
}
