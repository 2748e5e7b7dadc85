// Stand-in for GameObject, Component, Behaviour and MonoBehaviour: hierarchy, components, active state, tags, messages, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene; // set on roots only
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register, bool rect = false)
        {
            this.name = name;
            var tr = rect ? new RectTransform() : new Transform();
            tr.m_GameObject = this;
            m_Components.Add(tr);
            if (register) Scenes.AddRoot(this, Scenes.CreationTarget);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted and empty or null becomes "Untagged", where Unity throws for a
        /// tag that is not defined.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// A plain string compare: an undefined tag just gives false, where Unity also logs an
        /// error.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool isStatic { get; set; }
        public Scene scene => new Scene(transform.root.gameObject.m_Scene);
        internal SceneData RootScene => transform.root.gameObject.m_Scene;
        internal bool IsLive { get { var s = RootScene; return s != null && s.isLoaded && !m_Destroyed; } }

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get { for (var t = transform; t != null; t = t.m_Parent) if (!t.gameObject.m_ActiveSelf) return false; return true; }
        }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Loop.RefreshActive(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            if (type == typeof(RectTransform)) return transform as RectTransform ?? ((Transform)transform).ReplaceWithRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Loop.OnComponentAdded(c);
            return c;
        }
        internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive) => InParent(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in m_Components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var ch in transform.m_Children.ToArray())
                foreach (var c in ch.gameObject.InChildren(type, includeInactive)) yield return c;
        }
        IEnumerable<Component> InParent(Type type, bool includeInactive)
        {
            for (var t = transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.m_Components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- messages ----
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour mb) any |= Messages.Send(mb, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            // The options argument is ignored, so no error is logged when nothing receives the
            // message, unlike Unity with RequireReceiver; inactive children are skipped.
            foreach (var mb in GetComponentsInChildren<MonoBehaviour>(false)) Messages.Send(mb, methodName, parameter);
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var root in Scenes.LoadedRoots())
                {
                    if (root.name != parts[0] || !root.m_ActiveSelf) continue;
                    var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Scenes.AllLiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => Scenes.AllLiveObjects().FirstOrDefault(g => g.CompareTag(tag) && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Scenes.AllLiveObjects().Where(g => g.CompareTag(tag) && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public virtual string DescribeForDump() => null;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        // lifecycle state kept by the loop
        internal bool m_Awoken, m_EnableCalled, m_Started;
        internal int m_Order;
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Loop.RefreshComponent(this); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && m_EnableCalled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                // A finished Coroutine is returned here, where Unity returns null after logging
                // this error.
                return new Coroutine(this, routine) { done = true };
            }
            return Coroutines.Start(this, routine, null);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_Coroutines.ToArray()) if (c.root == routine) Coroutines.Stop(c); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) Coroutines.Stop(c); }

    }

    // Finds and calls message methods by reflection (private and inherited too).
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_Cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
            return s_Cache[key] = m;
        }
        internal static bool Has(Component c, string name) => c is MonoBehaviour && FindMethod(c.GetType(), name, 0) != null;
        // Calls a message; exceptions are logged as Unity does. A Start/... returning IEnumerator runs as a coroutine.
        internal static bool Call(Object c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour) && !(c is ScriptableObject) && !(c is Component && c.GetType().Assembly == typeof(Object).Assembly)) return false;
            var mb = c as MonoBehaviour;
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, args.Length == 0 ? null : args);
                if (r is IEnumerator e && mb != null && mb.gameObject != null && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, c); }
            return true;
        }
        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (r is IEnumerator e) Coroutines.Start(mb, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, mb); }
            return true;
        }
        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
        internal static int OrderOf(Type t)
        {
            if (!s_Order.TryGetValue(t, out var o)) s_Order[t] = o = ((DefaultExecutionOrder)t.GetCustomAttribute(typeof(DefaultExecutionOrder), true))?.order ?? 0;
            return o;
        }
    }
}
