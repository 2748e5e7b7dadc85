// Stand-in for audio kept as state only: AudioSource (play state over the clip's length), AudioMixer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float m_Start = -1, m_Paused = -1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => m_Start >= 0 && m_Paused < 0 && clip != null && (loop || Time.unscaledTime - m_Start < clip.length);

        void Awake() { if (playOnAwake && clip != null) Play(); }
        public void Play() { m_Start = Time.unscaledTime; m_Paused = -1; }
        public void PlayDelayed(float delay) { m_Start = Time.unscaledTime + delay; m_Paused = -1; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
    }
    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// Empty body: mixer values do not move to the snapshot over time as they do in Unity.
        /// </summary>
        public void TransitionTo(float timeToReach) { }
    }
}
