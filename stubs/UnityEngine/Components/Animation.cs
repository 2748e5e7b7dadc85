// Stand-in for Animator and legacy Animation: states, parameters and triggers are kept and time advances; no motion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void AddEvent(AnimationEvent e) => events = events.Append(e).ToArray();
        public void SampleAnimation(GameObject go, float time) { }
    }
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
        public AnimationClip this[string name] { get => m_Overrides.TryGetValue(name, out var c) ? c : null; set => m_Overrides[name] = value; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public float speedMultiplier => 1;
        public bool loop { get; internal set; }
        public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);
        public int shortNameHash => Animator.StringToHash(m_Name ?? "");
        public int nameHash => fullPathHash;
        public int tagHash => 0;
        public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
        public bool IsTag(string tag) => false;
    }
    public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }
    public sealed class AnimatorControllerParameter
    {
        public string name { get; internal set; }
        public AnimatorControllerParameterType type { get; internal set; }
        public int nameHash => Animator.StringToHash(name);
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
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool isInitialized => runtimeAnimatorController != null;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        public int layerCount => 1;
        public AnimatorControllerParameter[] parameters => m_Params.Select(p => new AnimatorControllerParameter { name = m_Names[p.Key], type = p.Value is bool ? AnimatorControllerParameterType.Bool : p.Value is int ? AnimatorControllerParameterType.Int : p.Value is float ? AnimatorControllerParameterType.Float : AnimatorControllerParameterType.Trigger }).ToArray();
        public int parameterCount => m_Params.Count;

        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var ch in name ?? "") h = h * 31 + ch; return h; } }
        int Key(string n) { var k = StringToHash(n); m_Names[k] = n; return k; }
        float Elapsed => m_StateTime + (Time.time - m_StateStart) * m_Speed;
        float Length(string state) => runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null && c.name == state)?.length ?? 1f;

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            m_StateStart = Time.time;
            m_StateTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime * Length(m_State);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) => Play(m_Names.TryGetValue(stateNameHash, out var n) ? n : "#" + stateNameHash, layer, normalizedTime);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) => Play(stateName, layer, fixedTime / Length(stateName));
        public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTime = 0f) => Play(stateName, layer, normalizedTime);
        public void CrossFadeInFixedTime(string stateName, float duration, int layer = -1, float fixedTime = 0f) => Play(stateName, layer, 0f);
        public string CurrentStateName => m_State;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = Length(m_State ?? "");
            return new AnimatorStateInfo { m_Name = m_State, length = len, speed = m_Speed, normalizedTime = m_State == null ? 0 : Elapsed / len };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var c = runtimeAnimatorController?.animationClips?.FirstOrDefault(x => x != null && x.name == m_State);
            return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = c, weight = 1 } };
        }
        public bool IsInTransition(int layerIndex) => false;
        public bool HasState(int layerIndex, int stateID) => true;
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;
        public string GetLayerName(int layerIndex) => "Base Layer";
        public float GetLayerWeight(int layerIndex) => 1;
        public void SetLayerWeight(int layerIndex, float weight) { }

        public void SetTrigger(string name) => m_Params[Key(name)] = Trigger.Set;
        public void SetTrigger(int id) => m_Params[id] = Trigger.Set;
        public void ResetTrigger(string name) => m_Params.Remove(Key(name));
        public void ResetTrigger(int id) => m_Params.Remove(id);
        public bool IsTriggerSet(string name) => m_Params.TryGetValue(StringToHash(name), out var v) && v is Trigger;
        enum Trigger { Set }
        public void SetBool(string name, bool value) => m_Params[Key(name)] = value;
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Params.TryGetValue(id, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Params[Key(name)] = value;
        public void SetInteger(int id, int value) => m_Params[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Params.TryGetValue(id, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_Params[Key(name)] = value;
        public void SetFloat(int id, float value) => m_Params[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Params.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public void Rebind() { m_Params.Clear(); m_State = null; }
        public void Update(float deltaTime) { m_StateTime += deltaTime * m_Speed; }
        public void StopPlayback() { }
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
        public float length => clip?.length ?? 1f;
        public float time { get => (Time.time - m_Start) * speed; set => m_Start = Time.time - value / (speed == 0 ? 1 : speed); }
        public float normalizedTime { get => time / length; set => time = value * length; }
        public WrapMode wrapMode { get; set; }
        public float weight { get; set; } = 1;
        public bool enabled { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        AnimationState m_Playing;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] => State(name);
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!m_States.TryGetValue(name, out var s))
                m_States[name] = s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name } };
            return s;
        }
        public void AddClip(AnimationClip c, string newName) { State(newName).clip = c; }
        public void RemoveClip(string name) => m_States.Remove(name);
        public int GetClipCount() => m_States.Count;
        public bool Play() => Play(clip?.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = State(animation);
            if (s == null) return false;
            s.m_Start = Time.time; s.enabled = true; m_Playing = s;
            return true;
        }
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation);
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers) { Play(animation); return m_Playing; }
        public void Stop() { if (m_Playing != null) m_Playing.enabled = false; m_Playing = null; }
        public void Stop(string name) { if (m_Playing?.name == name) Stop(); }
        public void Rewind() { if (m_Playing != null) m_Playing.m_Start = Time.time; }
        public void Sample() { }
        public bool isPlaying => m_Playing != null && (m_Playing.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || m_Playing.time < m_Playing.length);
        public bool IsPlaying(string name) => isPlaying && m_Playing.name == name;
        public IEnumerator GetEnumerator() => m_States.Values.ToList().GetEnumerator();
    }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
}
