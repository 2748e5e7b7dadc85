// Stand-in for Animator and legacy Animation: states, parameters and triggers are kept and time advances; no motion. A trigger
// enters the controller's state (clip) of the same name, if it has one; a state's clip events are sent as its time passes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        readonly Dictionary<int, string> m_Names = new Dictionary<int, string>();
        string m_State;
        float m_StateTime, m_StateStart;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get => m_Speed; set { m_StateTime = Elapsed; m_StateStart = Time.time; m_Speed = value; } }
        float m_Speed = 1;
        public bool applyRootMotion { get; set; }

        /// <summary>
        /// This 17/31 string hash gives other numbers than Unity's StringToHash, so ids copied from
        /// Unity will not match.
        /// </summary>
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var ch in name ?? "") h = h * 31 + ch; return h; } }
        int Key(string n) { var k = StringToHash(n); m_Names[k] = n; return k; }
        float Elapsed => m_StateTime + (Time.time - m_StateStart) * m_Speed;
        AnimationClip Clip(string state) => runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null && c.name == state);
        float Length(string state) => Clip(state)?.length ?? 1f;

        // Animators with clip events still to come; the loop sends them after Update, as Unity's animator update does.
        static List<Animator> s_WithEvents = new List<Animator>();
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        internal static void Reset() => s_WithEvents = new List<Animator>();
        internal static void SendEvents()
        {
            foreach (var a in s_WithEvents.ToList())
            {
                if (a.m_Destroyed || a.m_GameObject == null) { s_WithEvents.Remove(a); continue; }
                if (!a.isActiveAndEnabled) continue;
                foreach (var e in a.m_Events.Where(e => e.time <= a.Elapsed).ToList())
                {
                    a.m_Events.Remove(e);
                    a.gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
                }
                if (a.m_Events.Count == 0) s_WithEvents.Remove(a);
            }
        }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        /// <summary>
        /// The layer is ignored and there is one state for the whole animator, and normalizedTime
        /// is scaled by the clip length (1 when there is no clip).
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            m_StateStart = Time.time;
            m_StateTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime * Length(m_State);
            m_Events.Clear();
            m_Events.AddRange((Clip(m_State)?.events ?? new AnimationEvent[0]).Where(e => e != null && e.time >= m_StateTime));
            if (m_Events.Count > 0 && !s_WithEvents.Contains(this)) s_WithEvents.Add(this);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = Length(m_State ?? "");
            return new AnimatorStateInfo { m_Name = m_State, length = len, speed = m_Speed, normalizedTime = m_State == null ? 0 : Elapsed / len };
        }
        /// <summary>
        /// There are no transitions here, so this is false even where Unity would be blending
        /// between states.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;

        public void SetTrigger(string name)
        {
            m_Params[Key(name)] = Trigger.Set;
            if (Clip(name) != null) Play(name);
        }
        public void ResetTrigger(string name) => m_Params.Remove(Key(name));
        enum Trigger { Set }
        public void SetBool(string name, bool value) => m_Params[Key(name)] = value;
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public void Rebind() { m_Params.Clear(); m_State = null; m_Events.Clear(); }
        public void Update(float deltaTime) { m_StateTime += deltaTime * m_Speed; }
        public override string DescribeForDump() => m_State != null ? "Animator " + m_State : null;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public sealed class AnimationState
    {
        internal float m_Start;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1;
        public bool enabled { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        AnimationState m_Playing;
        public AnimationClip clip { get; set; }
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!m_States.TryGetValue(name, out var s))
                m_States[name] = s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name } };
            return s;
        }
        public bool Play() => Play(clip?.name);
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = State(animation);
            if (s == null) return false;
            s.m_Start = Time.time; s.enabled = true; m_Playing = s;
            return true;
        }
        public IEnumerator GetEnumerator() => m_States.Values.ToList().GetEnumerator();
    }
}
