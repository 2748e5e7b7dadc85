// Stand-in for Unity's player loop: lifecycle messages, Update/LateUpdate, Invoke, deferred Destroy and Time with a fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Loop
    {
        static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static List<(Object obj, float due)> s_Destroy = new List<(Object, float)>();
        static List<Invocation> s_Invokes = new List<Invocation>();
        static int s_NextOrder;
        class Invocation { public MonoBehaviour mb; public string method; public float due, repeat; }

        internal static void Reset() { s_Behaviours = new List<MonoBehaviour>(); s_Destroy = new List<(Object, float)>(); s_Invokes = new List<Invocation>(); Animator.Reset(); }

        internal static void OnComponentAdded(Component c)
        {
            c.m_Order = ++s_NextOrder;
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            if (c.gameObject.IsLive) Refresh(c);
        }

        // Brings a component's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void Refresh(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject == null) return;
            var go = c.m_GameObject;
            bool on = go.IsLive && go.activeInHierarchy;
            if (on && !c.m_Awoken) { c.m_Awoken = true; Messages.Call(c, "Awake"); on = go.IsLive && go.activeInHierarchy && !c.m_Destroyed; }
            bool en = on && (!(c is Behaviour b) || b.enabled);
            if (en && !c.m_EnableCalled) { c.m_EnableCalled = true; Messages.Call(c, "OnEnable"); }
            else if (!en && c.m_EnableCalled) { c.m_EnableCalled = false; Messages.Call(c, "OnDisable"); }
        }
        internal static void RefreshComponent(Behaviour b) { if (b.m_GameObject != null && b.m_GameObject.IsLive) Refresh(b); }
        internal static void RefreshActive(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (var c in Scenes.Tree(go).SelectMany(g => g.m_Components.ToArray()).ToList()) Refresh(c);
        }
        internal static void OnSceneChanged(GameObject go, SceneData old) => AwakenBatch(go);
        // A batch (scene load, instantiate): Awake/OnEnable sorted by execution order, then creation order.
        internal static void AwakenBatch(params GameObject[] roots)
        {
            var comps = roots.Where(r => r.IsLive).SelectMany(Scenes.Tree).SelectMany(g => g.m_Components).ToList();
            foreach (var c in comps.OrderBy(c => Messages.OrderOf(c.GetType())).ThenBy(c => c.m_Order).ToList()) Refresh(c);
        }

        static List<MonoBehaviour> Running(Func<MonoBehaviour, bool> pred) =>
            s_Behaviours.Where(b => !b.m_Destroyed && b.m_EnableCalled && pred(b)).OrderBy(b => Messages.OrderOf(b.GetType())).ThenBy(b => b.m_Order).ToList();
        static void Run(string message, bool needStarted)
        {
            foreach (var b in Running(b => b.m_Started).Where(b => Messages.Has(b, message)))
                if (!b.m_Destroyed && b.m_EnableCalled && b.gameObject.IsLive) Messages.Call(b, message);
        }

        internal static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            Scenes.ProcessPending();
            foreach (var b in Running(b => !b.m_Started))
                if (!b.m_Started && b.m_EnableCalled && !b.m_Destroyed) { b.m_Started = true; Messages.Call(b, "Start"); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time) { Time.fixedTime += Time.fixedDeltaTime; Run("FixedUpdate", true); Physics2D.Step(Time.fixedDeltaTime); }
            Run("Update", true);
            Animator.SendEvents();
            RunInvokes();
            Coroutines.Tick(false);
            Run("LateUpdate", true);
            Coroutines.Tick(true);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            var due = s_Destroy.Where(d => d.due <= Time.time).ToList();
            s_Destroy.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void ScheduleDestroy(Object obj, float t) => s_Destroy.Add((obj, Time.time + Math.Max(0, t)));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = Scenes.Tree(go).ToList();
                foreach (var c in all.SelectMany(g => g.m_Components).ToList()) if (c.m_EnableCalled) { c.m_EnableCalled = false; Messages.Call(c, "OnDisable"); }
                foreach (var c in all.SelectMany(g => g.m_Components).ToList()) if (c.m_Awoken) { c.m_Awoken = false; Messages.Call(c, "OnDestroy"); }
                foreach (var g in all) { foreach (var c in g.m_Components) Kill(c); g.m_Destroyed = true; }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform); else Scenes.RemoveRoot(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is ignored here without a message, unlike Unity, which
                // logs an error and keeps the component.
                if (c is Transform) return;
                if (c.m_EnableCalled) { c.m_EnableCalled = false; Messages.Call(c, "OnDisable"); }
                if (c.m_Awoken) { c.m_Awoken = false; Messages.Call(c, "OnDestroy"); }
                c.m_GameObject?.m_Components.Remove(c);
                Kill(c);
            }
            else
            {
                if (obj is ScriptableObject) Messages.Call(obj, "OnDestroy");
                obj.m_Destroyed = true;
            }
        }
        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { foreach (var co in mb.m_Coroutines.ToArray()) Coroutines.Stop(co); CancelInvoke(mb, null); }
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method) => s_Invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var i in s_Invokes.Where(i => i.due <= Time.time).ToList())
            {
                if (i.mb.m_Destroyed) { s_Invokes.Remove(i); continue; }
                if (i.repeat > 0) i.due += i.repeat; else s_Invokes.Remove(i);
                if (i.mb.isActiveAndEnabled || i.repeat <= 0) Messages.Call(i.mb, i.method);
            }
        }

        // Sends a message with arguments to every running behaviour (OnApplicationPause/Focus/Quit).
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Running(b => true)) Messages.Call(b, message, args);
        }
    }

    public static class Time
    {
        internal const float Step = 1f / 30f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = fixedTime = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
        internal static void Advance()
        {
            // Every frame lasts exactly Step (1/30 s) here, unlike Unity, which measures the real
            // frame time. With timeScale 0.5, deltaTime is 1/60 s, and time grows by that much per
            // frame.
            unscaledDeltaTime = Step; deltaTime = Step * timeScale;
            // realtimeSinceStartup also grows by one Step per frame here instead of following the
            // wall clock as in Unity. It therefore stays equal to unscaledTime however long a
            // frame really takes.
            time += deltaTime; unscaledTime += Step; realtimeSinceStartup += Step; frameCount++;
        }
    }
}
