// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera rig, cinematics that move the camera over time, transitions that last their duration.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType { EaseInOut, EaseOut, EaseIn, Linear }

    /// <summary>The camera rig on the game camera's object.</summary>
    public class ProCamera2D : MonoBehaviour
    {
        static ProCamera2D instance;
        public static ProCamera2D Instance => instance != null ? instance : (instance = FindObjectOfType<ProCamera2D>());

        public float HorizontalFollowSmoothness = 0.15f;
        public float VerticalFollowSmoothness = 0.15f;

        public Camera GameCamera => GetComponent<Camera>();

        void Awake() { instance = this; }
        void OnDestroy() { if (instance == this) instance = null; }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos) =>
            transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);

        internal static float Ease(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.EaseIn: return t * t;
                case EaseType.EaseOut: return 1f - (1f - t) * (1f - t);
                case EaseType.EaseInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return t;
            }
        }
    }

    [Serializable]
    public class CinematicTarget
    {
        public Transform TargetTransform;
        public float EaseInDuration = 1f;
        public float HoldDuration = 1f;
        public float Zoom = 1f;
        public EaseType EaseType = EaseType.EaseOut;
    }

    [Serializable] public class CinematicEvent : UnityEvent<int> { }

    /// <summary>Moves the camera to each target in turn (ease in, hold), then back to where it started.</summary>
    public class ProCamera2DCinematics : MonoBehaviour
    {
        public List<CinematicTarget> CinematicTargets = new List<CinematicTarget>();
        public float EndDuration = 1f;
        public EaseType EndEaseType = EaseType.EaseOut;
        public UnityEvent OnCinematicStarted = new UnityEvent();
        public CinematicEvent OnCinematicTargetReached = new CinematicEvent();
        public UnityEvent OnCinematicFinished = new UnityEvent();

        public bool IsPlaying { get; private set; }
        Coroutine running;
        Vector3 startPosition;
        float startSize;

        Camera Cam => ProCamera2D.Instance != null ? ProCamera2D.Instance.GameCamera : Camera.main;

        public void Play()
        {
            if (IsPlaying || Cam == null) return;
            IsPlaying = true;
            startPosition = Cam.transform.position;
            startSize = Cam.orthographicSize;
            OnCinematicStarted.Invoke();
            running = StartCoroutine(Run());
        }

        public void Stop()
        {
            if (!IsPlaying) return;
            if (running != null) StopCoroutine(running);
            Finish();
        }

        IEnumerator Run()
        {
            for (int i = 0; i < CinematicTargets.Count; i++)
            {
                var target = CinematicTargets[i];
                var to = target.TargetTransform != null ? target.TargetTransform.position : startPosition;
                yield return MoveTo(new Vector3(to.x, to.y, startPosition.z), startSize / Mathf.Max(target.Zoom, 0.0001f), target.EaseInDuration, target.EaseType);
                for (float t = 0; t < target.HoldDuration; t += Time.deltaTime) yield return null;
                OnCinematicTargetReached.Invoke(i);
            }
            yield return MoveTo(startPosition, startSize, EndDuration, EndEaseType);
            Finish();
        }

        IEnumerator MoveTo(Vector3 position, float size, float duration, EaseType ease)
        {
            var cam = Cam;
            Vector3 fromPos = cam.transform.position;
            float fromSize = cam.orthographicSize;
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                float k = ProCamera2D.Ease(ease, t / duration);
                cam.transform.position = Vector3.Lerp(fromPos, position, k);
                cam.orthographicSize = Mathf.Lerp(fromSize, size, k);
                yield return null;
            }
            cam.transform.position = position;
            cam.orthographicSize = size;
        }

        void Finish()
        {
            running = null;
            var cam = Cam;
            if (cam != null) { cam.transform.position = startPosition; cam.orthographicSize = startSize; }
            IsPlaying = false;
            OnCinematicFinished.Invoke();
        }
    }

    /// <summary>
    /// These three classes have no behaviour in this stub. In ProCamera2D they let the player pan
    /// and zoom the camera and keep it inside numeric or geometry boundaries. Here, adding them to
    /// the camera changes nothing.
    /// </summary>
    public class ProCamera2DPanAndZoom : MonoBehaviour { }
    public class ProCamera2DNumericBoundaries : MonoBehaviour { }
    public class ProCamera2DGeometryBoundaries : MonoBehaviour { }

    /// <summary>Screen transitions: an enter or exit runs for its duration, then its "ended" callback is called.</summary>
    public class ProCamera2DTransitionsFX : MonoBehaviour
    {
        static ProCamera2DTransitionsFX instance;
        public static ProCamera2DTransitionsFX Instance => instance != null ? instance : (instance = FindObjectOfType<ProCamera2DTransitionsFX>());

        public float DurationEnter = 0.5f;
        public float DurationExit = 0.5f;
        public Action OnTransitionEnterEnded;
        public Action OnTransitionExitEnded;
        /// <summary>0 when the screen is clear, 1 when covered.</summary>
        public float Step { get; private set; }

        void Awake() { instance = this; }
        void OnDestroy() { if (instance == this) instance = null; }

        /// <summary>
        /// This stub draws nothing and only moves Step. ProCamera2D renders the transition effect
        /// over the camera.
        /// </summary>
        public void TransitionEnter() { StopAllCoroutines(); StartCoroutine(Run(1f, 0f, DurationEnter, () => OnTransitionEnterEnded?.Invoke())); }
        public void TransitionExit() { StopAllCoroutines(); StartCoroutine(Run(0f, 1f, DurationExit, () => OnTransitionExitEnded?.Invoke())); }

        IEnumerator Run(float from, float to, float duration, Action ended)
        {
            for (float t = 0; t < duration; t += Time.deltaTime) { Step = Mathf.Lerp(from, to, t / duration); yield return null; }
            Step = to;
            ended();
        }
    }
}
