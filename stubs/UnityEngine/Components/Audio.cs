// Stand-in for audio kept as state only: AudioSource (play state over the clip's length), AudioListener, AudioMixer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public sealed class AudioSource : Behaviour
    {
        float m_Start = -1, m_Paused = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float time { get => m_Start < 0 ? 0 : (Time.unscaledTime - m_Start) % Math.Max(0.001f, clip?.length ?? 1); set => m_Start = Time.unscaledTime - value; }
        public int timeSamples { get => (int)(time * (clip?.frequency ?? 44100)); set => time = value / (float)(clip?.frequency ?? 44100); }
        public bool isPlaying => m_Start >= 0 && m_Paused < 0 && clip != null && (loop || Time.unscaledTime - m_Start < clip.length);

        void Awake() { if (playOnAwake && clip != null) Play(); }
        public void Play() { m_Start = Time.unscaledTime; m_Paused = -1; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { m_Start = Time.unscaledTime + delay; m_Paused = -1; }
        public void PlayScheduled(double time) => Play();
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Start = -1; m_Paused = -1; }
        public void Pause() { if (m_Start >= 0) m_Paused = Time.unscaledTime; }
        public void UnPause() { if (m_Paused >= 0) { m_Start += Time.unscaledTime - m_Paused; m_Paused = -1; } }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) { }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
        public bool ClearFloat(string name) => m_Params.Remove(name);
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name, audioMixer = this };
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new[] { new AudioMixerGroup { name = string.IsNullOrEmpty(subPath) ? "Master" : subPath, audioMixer = this } };
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }
    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; internal set; } }
    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { }
    }
}
