// Stand-in for DOTween (DG.Tweening): tweens that run their values to the end over time, driven from a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum UpdateType { Normal, Late, Fixed, Manual }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, delay, position, delayElapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool speedBased, independentUpdate, playing = true, started, active = true;
        internal object target;
        internal TweenCallback onStart, onComplete;

        internal abstract void Startup();
        internal abstract void Apply(float easedTime);

        // Advances by dt seconds; returns false once the tween is finished.
        internal bool Step(float dt)
        {
            if (target is UnityEngine.Object uo && uo == null) return false;
            if (delayElapsed < delay) { delayElapsed += dt; if (delayElapsed < delay) return true; dt = delayElapsed - delay; }
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            position += dt;
            while (true)
            {
                bool loopDone = duration <= 0f || position >= duration;
                float t = duration <= 0f ? 1f : Mathf.Min(position / duration, 1f);
                // Incremental is handled like Restart here: each loop replays the same values.
                // Real DOTween adds the change of the previous loop on each new loop.
                bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
                Apply(DOTween.Evaluate(ease, backwards ? 1f - t : t));
                if (!loopDone) return true;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { onComplete?.Invoke(); return false; }
                position = duration <= 0f ? 0f : position - duration;
                if (duration <= 0f) return true;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal Func<float> speedDistance;
        internal override void Startup()
        {
            startup?.Invoke();
            if (speedBased && speedDistance != null) duration = duration > 0f ? speedDistance() / duration : 0f;
        }
        internal override void Apply(float easedTime) => apply(easedTime);
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;
        static int lastFrame;

        internal static Tweener Make(object target, float duration, Action startup, Action<float> apply, Func<float> distance)
        {
            var t = new Tweener { target = target, duration = duration, startup = startup, apply = apply, speedDistance = distance };
            Add(t);
            return t;
        }

        internal static void Add(Tween t)
        {
            if (runner == null || Time.frameCount < lastFrame)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(t);
        }

        internal static void Update()
        {
            lastFrame = Time.frameCount;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                bool alive;
                try { alive = t.Step(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); alive = false; }
                if (!alive) Remove(t);
            }
        }

        internal static void Remove(Tween t)
        {
            if (!t.active) return;
            t.active = false;
            tweens.Remove(t);
        }

        public static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: case Ease.Unset: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) / 2f;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return 1f + u * u * ((s + 1f) * u + s); }
                case Ease.InOutBack: return t < 0.5f ? 4f * t * t * ((s2 + 1f) * 2f * t - s2) / 2f : ((2f * t - 2f) * (2f * t - 2f) * ((s2 + 1f) * (2f * t - 2f) + s2) + 2f) / 2f;
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }

        static float In(float t, int p) => Mathf.Pow(t, p);
        static float Out(float t, int p) => 1f - Mathf.Pow(1f - t, p);
        static float InOut(float t, int p) => t < 0.5f ? Mathf.Pow(2f, p - 1) * Mathf.Pow(t, p) : 1f - Mathf.Pow(-2f * t + 2f, p) / 2f;
        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }

    // The hidden object that drives every tween once per frame.
    public class DOTweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        /// <summary>
        /// The update type is ignored in this stub, so every tween advances in the runner's Update.
        /// Real DOTween runs Late tweens in LateUpdate and Fixed tweens in FixedUpdate, and moves
        /// Manual tweens only when DOTween.ManualUpdate is called.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete();
            DOTween.Remove(t);
        }

        // Jumps to the end: the final value is applied and OnComplete fires (infinite loops just stop at their end).
        public static void Complete(this Tween t)
        {
            if (t == null || !t.active) return;
            if (!t.started) { t.started = true; t.Startup(); t.onStart?.Invoke(); }
            bool backwards = t.loopType == LoopType.Yoyo && t.loops > 0 && t.loops % 2 == 0;
            t.Apply(backwards ? 0f : 1f);
            t.onComplete?.Invoke();
            DOTween.Remove(t);
        }
    }
}
