// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent (runtime listeners invoked in order).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are kept beside the event, not in it: a copy of the event (Instantiate) starts with none, as in Unity.
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
        List<Delegate> listeners => s_Calls.GetValue(this, _ => new List<Delegate>());
        protected void AddCall(Delegate d) { if (d != null) listeners.Add(d); }
        /// <summary>
        /// Removes only the first matching listener, where Unity removes every runtime listener
        /// that matches.
        /// </summary>
        protected void RemoveCall(Delegate d) { var i = listeners.FindIndex(x => x.Equals(d)); if (i >= 0) listeners.RemoveAt(i); }
        public void RemoveAllListeners() => listeners.Clear();
        // listeners added or removed during Invoke take effect on the next Invoke, as in Unity
        protected void InvokeAll(Action<Delegate> call) { foreach (var d in listeners.ToArray()) call(d); }
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 a0) => InvokeAll(d => ((UnityAction<T0>)d)(a0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 a0, T1 a1) => InvokeAll(d => ((UnityAction<T0, T1>)d)(a0, a1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        /// <summary>
        /// This class and the four-argument one have no Invoke, unlike Unity's, so listeners added
        /// to them are never called.
        /// </summary>
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
    }
}
