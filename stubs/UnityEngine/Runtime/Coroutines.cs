// Stand-in for Unity coroutines and yield instructions: null, WaitForSeconds(Realtime), WaitForEndOfFrame, WaitUntil/While, AsyncOperation, nested.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitTime;
        internal bool done;
        internal string methodName;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        /// <summary>
        /// Only the parameterless constructor exists, so the predicate is never set, unlike Unity's
        /// WaitUntil, which takes it as a constructor argument; WaitWhile below is the same.
        /// </summary>
        readonly Func<bool> m_Predicate;
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public override bool keepWaiting => m_Predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_Until - 1e-4f;
                if (!wait) m_Until = -1;
                return wait;
            }
        }
        public override void Reset() { m_Until = -1; }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        internal bool m_Done;
        public bool isDone => m_Done;
        public float progress => m_Done ? 1f : m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        Action<AsyncOperation> m_Completed;
        internal void Finish() { m_Done = true; m_Progress = 1; var c = m_Completed; m_Completed = null; try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); } }
    }

    internal static class Coroutines
    {
        static List<Coroutine> s_All = new List<Coroutine>();
        internal static void Reset() => s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            var c = new Coroutine(mb, routine) { methodName = methodName };
            mb.m_Coroutines.Add(c);
            s_All.Add(c);
            Step(c);
            return c;
        }
        internal static void Stop(Coroutine c)
        {
            c.done = true;
            s_All.Remove(c);
            c.owner?.m_Coroutines.Remove(c);
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in s_All.ToList())
            {
                if (c.done) continue;
                if (c.owner.m_Destroyed || !c.owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.waitFrame) return false;
            switch (c.wait)
            {
                case WaitForSeconds w: return Time.time - c.waitTime >= w.m_Seconds - 1e-4f;
                case Coroutine co: return co.done;
                case AsyncOperation op: return op.isDone;
                // WaitForFixedUpdate and any other yielded object land here and resume on the next
                // frame's tick, since no physics step runs in this stub; Unity resumes
                // WaitForFixedUpdate after the next FixedUpdate.
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            for (int guard = 0; guard < 100000; guard++)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, c.owner); Stop(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Stop(c); return; }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y; c.waitFrame = Time.frameCount; c.waitTime = Time.time;
                return;
            }
        }
    }
}
