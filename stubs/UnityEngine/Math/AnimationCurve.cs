// Stand-in for UnityEngine.AnimationCurve, and Keyframe: evaluation by linear interpolation between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value;
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Keys = new Keyframe[0];
        public AnimationCurve() { }
        /// <summary>
        /// Interpolates linearly between keys, while Unity follows each key's tangents.
        /// </summary>
        public float Evaluate(float t)
        {
            var k = m_Keys; if (k.Length == 0) return 0; if (k.Length == 1) return k[0].value;
            float t0 = k[0].time, t1 = k[k.Length - 1].time;
            if (t <= t0) return k[0].value; if (t >= t1) return k[k.Length - 1].value;
            for (int i = 1; i < k.Length; i++)
                if (t <= k[i].time) { var d = k[i].time - k[i - 1].time; return d <= 0 ? k[i].value : Mathf.LerpUnclamped(k[i - 1].value, k[i].value, (t - k[i - 1].time) / d); }
            return k[k.Length - 1].value;
        }
    }
}
