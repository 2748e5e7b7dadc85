// Stand-in for ParticleSystem kept as state only: play/stop/pause and the module values set by the game.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing, m_Paused;
        float m_Start;
        internal bool m_PlayOnAwake = true;
        internal MinMaxCurve m_StartRotation = 0;

        void Awake() { if (m_PlayOnAwake) Play(false); }
        void Each(bool withChildren, Action<ParticleSystem> a) { if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) a(p); else a(this); }
        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { if (!p.m_Paused) p.m_Start = Time.time; p.m_Playing = true; p.m_Paused = false; });
        public void Stop() => Stop(true);
        /// <summary>
        /// The stop behaviour is ignored; no particles are kept, so stopping with or without
        /// clearing ends the same way.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => Each(withChildren, p => { p.m_Playing = false; p.m_Paused = false; });

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem p) { this.p = p; }
            public MinMaxCurve startRotation { get => p.m_StartRotation; set => p.m_StartRotation = value; }
        }
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constantMin = constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = colorMin = colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
