// Stand-in for ParticleSystem kept as state only: play/stop/pause and the module values set by the game.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing, m_Paused;
        float m_Start;
        internal float m_Duration = 5, m_SimulationSpeed = 1, m_StartDelay;
        internal bool m_Loop = true, m_PlayOnAwake = true, m_EmissionEnabled = true;
        internal MinMaxCurve m_StartLifetime = 5, m_StartSpeed = 5, m_StartSize = 1, m_StartRotation = 0, m_RateOverTime = 10, m_GravityModifier = 0;
        internal MinMaxGradient m_StartColor = Color.white;
        internal ParticleSystemSimulationSpace m_Space;
        internal ParticleSystemScalingMode m_ScalingMode;
        internal ParticleSystemStopAction m_StopAction;
        internal int m_MaxParticles = 1000;
        internal Color m_ColorOverLifetime = Color.white;

        public bool isPlaying => m_Playing && !m_Paused && (main.loop || Time.time - m_Start < m_Duration + m_StartLifetime.constantMax);
        public bool isEmitting => isPlaying;
        public bool isStopped => !isPlaying && !m_Paused;
        public bool isPaused => m_Paused;
        public bool IsAlive(bool withChildren = true) => isPlaying;
        public int particleCount => isPlaying ? 1 : 0;
        public float time { get => m_Playing ? Time.time - m_Start : 0; set => m_Start = Time.time - value; }
        public float duration => m_Duration;
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float startLifetime { get => m_StartLifetime.constant; set => m_StartLifetime = value; }
        public float startSize { get => m_StartSize.constant; set => m_StartSize = value; }
        public float startSpeed { get => m_StartSpeed.constant; set => m_StartSpeed = value; }
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }
        public float playbackSpeed { get => m_SimulationSpeed; set => m_SimulationSpeed = value; }

        void Awake() { if (m_PlayOnAwake) Play(false); }
        void Each(bool withChildren, Action<ParticleSystem> a) { if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) a(p); else a(this); }
        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { if (!p.m_Paused) p.m_Start = Time.time; p.m_Playing = true; p.m_Paused = false; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => Each(withChildren, p => { p.m_Playing = false; p.m_Paused = false; });
        public void Pause(bool withChildren = true) => Each(withChildren, p => { if (p.m_Playing) p.m_Paused = true; });
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) { }
        public void Emit(int count) { if (!m_Playing) { m_Playing = true; m_Start = Time.time; } }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem p) { this.p = p; }
            public float duration { get => p.m_Duration; set => p.m_Duration = value; }
            public bool loop { get => p.m_Loop; set => p.m_Loop = value; }
            public bool playOnAwake { get => p.m_PlayOnAwake; set => p.m_PlayOnAwake = value; }
            public MinMaxCurve startDelay { get => p.m_StartDelay; set => p.m_StartDelay = value.constant; }
            public MinMaxCurve startLifetime { get => p.m_StartLifetime; set => p.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => p.m_StartSpeed; set => p.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => p.m_StartSize; set => p.m_StartSize = value; }
            public MinMaxCurve startRotation { get => p.m_StartRotation; set => p.m_StartRotation = value; }
            public MinMaxCurve gravityModifier { get => p.m_GravityModifier; set => p.m_GravityModifier = value; }
            public MinMaxGradient startColor { get => p.m_StartColor; set => p.m_StartColor = value; }
            public float simulationSpeed { get => p.m_SimulationSpeed; set => p.m_SimulationSpeed = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => p.m_Space; set => p.m_Space = value; }
            public ParticleSystemScalingMode scalingMode { get => p.m_ScalingMode; set => p.m_ScalingMode = value; }
            public ParticleSystemStopAction stopAction { get => p.m_StopAction; set => p.m_StopAction = value; }
            public int maxParticles { get => p.m_MaxParticles; set => p.m_MaxParticles = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem p;
            internal EmissionModule(ParticleSystem p) { this.p = p; }
            public bool enabled { get => p.m_EmissionEnabled; set => p.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => p.m_RateOverTime; set => p.m_RateOverTime = value; }
            public float rateOverTimeMultiplier { get => p.m_RateOverTime.constant; set => p.m_RateOverTime = value; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem p;
            internal ShapeModule(ParticleSystem p) { this.p = p; }
            public bool enabled { get; set; }
            public float radius { get; set; }
            public float angle { get; set; }
            public Vector3 scale { get; set; }
        }
        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem p;
            internal ColorOverLifetimeModule(ParticleSystem p) { this.p = p; }
            public bool enabled { get; set; }
            public MinMaxGradient color { get => p.m_ColorOverLifetime; set => p.m_ColorOverLifetime = value.color; }
        }
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; constant = max; }
            public float Evaluate(float time) => constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { color = colorMax = max; colorMin = min; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
    public sealed class ParticleSystemRenderer : Renderer { }
}
