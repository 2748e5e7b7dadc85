// Stand-in for Zenject 5 (DI container): contexts (project, scene), their kernel, ZenjectBinding and ZenjectSceneLoader.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField] List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();
        [SerializeField] List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        [SerializeField] List<MonoInstaller> _installerPrefabs = new List<MonoInstaller>();

        public IEnumerable<MonoInstaller> Installers { get => _monoInstallers; set => _monoInstallers = value?.ToList() ?? new List<MonoInstaller>(); }
        public IEnumerable<ScriptableObjectInstaller> ScriptableObjectInstallers { get => _scriptableObjectInstallers; set => _scriptableObjectInstallers = value?.ToList() ?? new List<ScriptableObjectInstaller>(); }

        public DiContainer Container { get; protected set; }
        public MonoKernel Kernel { get; private set; }

        // Bindings from ZenjectBinding components, the installers (ScriptableObject ones, MonoBehaviour ones, then installer prefabs),
        // injection of every MonoBehaviour under the roots, NonLazy bindings, then the kernel that runs the context's lifetime.
        protected void InstallAndInject(IList<GameObject> roots)
        {
            foreach (var root in roots)
                foreach (var zb in root.GetComponentsInChildren<ZenjectBinding>(true)) zb.Apply(Container);
            foreach (var installer in _scriptableObjectInstallers)
            {
                if (installer == null) continue;
                RunInstaller(installer, () => { Container.Inject(installer); installer.InstallBindings(); });
            }
            foreach (var installer in _monoInstallers)
            {
                if (installer == null || !installer.IsEnabled) continue;
                DiContainer.MarkInjected(installer);
                RunInstaller(installer, () => { Container.Inject(installer); installer.InstallBindings(); });
            }
            foreach (var prefab in _installerPrefabs)
            {
                if (prefab == null) continue;
                RunInstaller(prefab, () => Container.InstantiatePrefab(prefab, transform).GetComponent<MonoInstaller>().InstallBindings());
            }
            foreach (var mb in roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList())
            {
                if (mb == null || mb is Context || mb is MonoKernel || mb is MonoInstaller || !DiContainer.MarkInjected(mb)) continue;
                // An injection failure is logged and installation goes on here, whereas Zenject
                // throws it and stops the context.
                try { Container.Inject(mb); }
                catch (Exception e) { Debug.LogException(e, mb); }
            }
            Container.ResolveNonLazy();
            Kernel = gameObject.AddComponent<MonoKernel>();
            Kernel.Setup(Container);
        }

        void RunInstaller(object installer, Action install)
        {
            try { install(); }
            catch (Exception e) { throw new ZenjectException(GetType().Name + " of '" + gameObject.scene.name + "': installer " + installer.GetType().Name + " failed: " + e.Message, e); }
        }
    }

    public class ProjectContext : Context
    {
        public const string ProjectContextResourcePath = "ProjectContext";
        static ProjectContext instance;

        public static ProjectContext Instance
        {
            get
            {
                if (instance == null) Create();
                return instance;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void ResetStatics()
        {
            instance = null;
            ZenjectSceneLoader.Pending.Clear();
        }

        static void Create()
        {
            var prefab = Resources.Load<GameObject>(ProjectContextResourcePath);
            GameObject go;
            var wasActive = true;
            if (prefab == null)
            {
                go = new GameObject("ProjectContext");
                go.SetActive(false);
            }
            else
            {
                wasActive = prefab.activeSelf;
                prefab.SetActive(false);
                try { go = Instantiate(prefab); }
                finally { prefab.SetActive(wasActive); }
                go.name = "ProjectContext";
            }
            DontDestroyOnLoad(go);
            instance = go.GetComponent<ProjectContext>() ?? go.AddComponent<ProjectContext>();
            instance.Initialize();
            go.SetActive(wasActive);
            instance.Kernel.Initialize();   // after activation, as Unity's Start would: the prefab's objects are awake; before any scene's
        }

        void Initialize()
        {
            Container = new DiContainer(null) { Context = this, DefaultParent = transform };
            Container.BindInstance(new ZenjectSceneLoader());
            InstallAndInject(new[] { gameObject });
        }
    }

    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        bool installed;

        void Awake() => Install();

        public void Install()
        {
            if (installed) return;
            installed = true;
            var parent = ProjectContext.Instance.Container;
            Container = new DiContainer(parent) { Context = this };
            var scene = gameObject.scene;
            if (ZenjectSceneLoader.Pending.TryGetValue(scene.name, out var extraBindings))
            {
                ZenjectSceneLoader.Pending.Remove(scene.name);
                extraBindings?.Invoke(Container);
            }
            var roots = scene.GetRootGameObjects().ToList();
            if (!roots.Contains(transform.root.gameObject)) roots.Add(transform.root.gameObject);
            InstallAndInject(roots);
        }
    }

    // Drives a context's IInitializable / ITickable / ILateTickable / IFixedTickable / IDisposable / ILateDisposable.
    [DefaultExecutionOrder(-9999)]
    public class MonoKernel : MonoBehaviour
    {
        List<IInitializable> initializables = new List<IInitializable>();
        List<ITickable> tickables = new List<ITickable>();
        List<ILateTickable> lateTickables = new List<ILateTickable>();
        List<IFixedTickable> fixedTickables = new List<IFixedTickable>();
        List<IDisposable> disposables = new List<IDisposable>();
        List<ILateDisposable> lateDisposables = new List<ILateDisposable>();
        bool initialized, disposed;

        internal void Setup(DiContainer container)
        {
            initializables = container.ResolveLocal<IInitializable>();
            tickables = container.ResolveLocal<ITickable>();
            lateTickables = container.ResolveLocal<ILateTickable>();
            fixedTickables = container.ResolveLocal<IFixedTickable>();
            disposables = container.ResolveLocal<IDisposable>();
            lateDisposables = container.ResolveLocal<ILateDisposable>();
        }

        public void Initialize()
        {
            if (initialized) return;
            initialized = true;
            // Exceptions from Initialize, and likewise from every tick and dispose, are logged and
            // the loop continues, whereas Zenject's initializable manager rethrows an initialize
            // failure.
            foreach (var i in initializables) Run(() => i.Initialize());
        }

        void Start() => Initialize();

        void Update()
        {
            if (!initialized) return;
            foreach (var t in tickables.ToArray()) Run(() => t.Tick());
        }

        void LateUpdate()
        {
            if (!initialized) return;
            foreach (var t in lateTickables.ToArray()) Run(() => t.LateTick());
        }

        void FixedUpdate()
        {
            if (!initialized) return;
            foreach (var t in fixedTickables.ToArray()) Run(() => t.FixedTick());
        }

        void OnApplicationQuit() => OnDestroy();

        void OnDestroy()
        {
            if (disposed || !initialized) return;
            disposed = true;
            for (var i = disposables.Count - 1; i >= 0; i--) { var d = disposables[i]; Run(() => d.Dispose()); }
            for (var i = lateDisposables.Count - 1; i >= 0; i--) { var d = lateDisposables[i]; Run(() => d.LateDispose()); }
        }

        void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e, this); }
        }
    }

    // Binds the listed components of its GameObject into the context that installs the scene.
    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes { Self, AllInterfaces, AllInterfacesAndSelf, BaseType }

        public Component[] Components = new Component[0];
        public string Identifier = "";
        public BindTypes BindType = BindTypes.Self;

        internal void Apply(DiContainer container)
        {
            foreach (var c in Components)
            {
                if (c == null) continue;
                var t = c.GetType();
                var contracts = BindType == BindTypes.AllInterfaces ? t.GetInterfaces()
                    : BindType == BindTypes.AllInterfacesAndSelf ? t.GetInterfaces().Concat(new[] { t }).ToArray()
                    : BindType == BindTypes.BaseType ? new[] { t.BaseType }
                    : new[] { t };
                var binder = container.Bind(contracts).FromInstance(c);
                if (!string.IsNullOrEmpty(Identifier)) binder.WithId(Identifier);
            }
        }
    }

    public class ZenjectSceneLoader
    {
        // Extra bindings waiting for the SceneContext of the named scene.
        internal static readonly Dictionary<string, Action<DiContainer>> Pending = new Dictionary<string, Action<DiContainer>>();

        public void LoadScene(string sceneName, LoadSceneMode loadMode) => LoadScene(sceneName, loadMode, null);
        public void LoadScene(string sceneName, LoadSceneMode loadMode, Action<DiContainer> extraBindings)
        {
            // Extra bindings are keyed by scene name, so a second load of the same name before its
            // SceneContext installs replaces the first, and a scene with a different name never
            // gets them; Zenject passes them to the next SceneContext that installs.
            Pending[sceneName] = extraBindings;
            SceneManager.LoadScene(sceneName, loadMode);
        }

        public AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode loadMode, Action<DiContainer> extraBindings)
        {
            Pending[sceneName] = extraBindings;
            return SceneManager.LoadSceneAsync(sceneName, loadMode);
        }
    }
}
