// Stand-in for UnityEngine.AnimationCurve, and Keyframe: evaluation by linear interpolation between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get => (Keyframe[])m_Keys.Clone(); set { m_Keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); } }
        public int length => m_Keys.Length;
        public Keyframe this[int i] => m_Keys[i];
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe k) { var l = new List<Keyframe>(m_Keys) { k }; keys = l.ToArray(); return Array.IndexOf(m_Keys, k); }
        public void RemoveKey(int i) { var l = new List<Keyframe>(m_Keys); l.RemoveAt(i); m_Keys = l.ToArray(); }
        public int MoveKey(int i, Keyframe k) { RemoveKey(i); return AddKey(k); }
        public float Evaluate(float t)
        {
            var k = m_Keys; if (k.Length == 0) return 0; if (k.Length == 1) return k[0].value;
            float t0 = k[0].time, t1 = k[k.Length - 1].time;
            if (t <= t0) return k[0].value; if (t >= t1) return k[k.Length - 1].value;
            for (int i = 1; i < k.Length; i++)
                if (t <= k[i].time) { var d = k[i].time - k[i - 1].time; return d <= 0 ? k[i].value : Mathf.LerpUnclamped(k[i - 1].value, k[i].value, (t - k[i - 1].time) / d); }
            return k[k.Length - 1].value;
        }
        public static AnimationCurve Linear(float ts, float vs, float te, float ve) => new AnimationCurve(new Keyframe(ts, vs), new Keyframe(te, ve));
        public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) => new AnimationCurve(new Keyframe(ts, vs), new Keyframe(te, ve));
        public static AnimationCurve Constant(float ts, float te, float v) => new AnimationCurve(new Keyframe(ts, v), new Keyframe(te, v));
    }
}
