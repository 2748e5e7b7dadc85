/*
 * Drives ProCamera2D camera moves for scripted sequences in two ways: it plays a cinematic built
 * from a list of transforms, or it tweens the game camera straight to a point while following and
 * pan-and-zoom are switched off. Initialize records the starting orthographic size, which
 * CreateTarget divides by. When the data settings ask for it, Initialize also swaps the scene's
 * cinematics, pan-and-zoom and boundaries components for the data ones. The cinematic start and
 * finish listeners toggle pan-and-zoom and set follow smoothness to 0 and then back to 0.1.
 * Dispose removes those listeners.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using Zenject;
using System.Collections;

namespace Fentaza.Dreamscapes.Environment
{
    public class NewCinematicsController : IInitializable, IDisposable
    {
        /// <summary>
        /// Component references from the scene. Initialize may overwrite all three fields, so after
        /// it runs they hold whichever set is actually in use.
        /// </summary>
        [Serializable]
        public class SceneSettings
        {
            public ProCamera2DCinematics Cinematics;
            public ProCamera2DPanAndZoom PanAndZoom;
            public ProCamera2DGeometryBoundaries Boundaries;
        }

        /// <summary>
        /// Replacement components from data. The three component fields name
        /// IsOverrideSceneSettings in their inspector attribute, and Initialize copies them over
        /// the scene settings only when that method returns true.
        /// </summary>
        [Serializable]
        public class DataSettings
        {
            [SerializeField] bool overrideSceneSettings = default;
            [SerializeField, AdvancedInspector.Inspect(nameof(IsOverrideSceneSettings))] ProCamera2DCinematics cinematics = default;
            [SerializeField, AdvancedInspector.Inspect(nameof(IsOverrideSceneSettings))] ProCamera2DPanAndZoom panAndZoom = default;
            [SerializeField, AdvancedInspector.Inspect(nameof(IsOverrideSceneSettings))] ProCamera2DGeometryBoundaries boundaries = default;

            public ProCamera2DCinematics Cinematics => cinematics;
            public ProCamera2DPanAndZoom PanAndZoom => panAndZoom;
            public ProCamera2DGeometryBoundaries Boundaries => boundaries;

            public bool IsOverrideSceneSettings() => overrideSceneSettings;
        }

        readonly DataSettings dataSettings;
        readonly SceneSettings sceneSettings;
        public Camera GameCamera => ProCamera2D.Instance.GameCamera;
        /// <summary>
        /// MoveCameraTo uses these injected components, not the ones in sceneSettings, so after an
        /// override the two can be different objects.
        /// </summary>
        [Inject] private ProCamera2DPanAndZoom pc2dPanAndZoom;
        [Inject] private ProCamera2DCinematics pc2dCinematics;
        /// <summary>
        /// Orthographic size captured in Initialize. Every zoom built by CreateTarget is relative
        /// to it.
        /// </summary>
        float initialCamSize = default;
        /// <summary>
        /// Delay between the end of the MoveCameraTo tween and the moment following and
        /// pan-and-zoom are turned back on.
        /// </summary>
        int waitTimeInMiliseconds = 500;

        public NewCinematicsController(DataSettings dataSettings, SceneSettings sceneSettings)
        {
            this.dataSettings = dataSettings;
            this.sceneSettings = sceneSettings;
        }

        #region IInitializable, IDisposable implementation
        public void Initialize()
        {
            // Read before any override, from the live game camera.
            initialCamSize = GameCamera.orthographicSize;

            if (dataSettings.IsOverrideSceneSettings())
            {
                sceneSettings.Cinematics = dataSettings.Cinematics;
                sceneSettings.PanAndZoom = dataSettings.PanAndZoom;
                sceneSettings.Boundaries = dataSettings.Boundaries;
            }

            // Listeners are added to whichever cinematics component is in place after the
            // override. Dispose removes them from sceneSettings.Cinematics, so that field must not
            // be reassigned between the two calls.
            sceneSettings.Cinematics.OnCinematicStarted.AddListener(OnCinematicsStarted);
            sceneSettings.Cinematics.OnCinematicTargetReached.AddListener(OnCinematicTargetReached);
            sceneSettings.Cinematics.OnCinematicFinished.AddListener(OnCinematicFinished);
        }

        public void Dispose()
        {
            sceneSettings.Cinematics.OnCinematicStarted.RemoveListener(OnCinematicsStarted);
            sceneSettings.Cinematics.OnCinematicTargetReached.RemoveListener(OnCinematicTargetReached);
            sceneSettings.Cinematics.OnCinematicFinished.RemoveListener(OnCinematicFinished);
        }
        #endregion

        public void Play()
        {
            sceneSettings.Cinematics.Play();
        }

        public void Stop()
        {
            sceneSettings.Cinematics.Stop();
        }

        /// <summary>
        /// Replaces the whole target list with one new target per transform, in array order, each
        /// using CreateTarget's defaults of a 1-second ease-out and zoom 1. The optional callback
        /// is wired up before the cinematic is started.
        /// </summary>
        public void Play(Transform[] targets, Action onFinishedCallback = null)
        {
            sceneSettings.Cinematics.CinematicTargets.Clear();

            for (int i = 0; i < targets.Length; i++)
            {
                sceneSettings.Cinematics.CinematicTargets.Add(CreateTarget(targets[i]));
            }

            if (onFinishedCallback != null)
            {
                // The coroutine runs as a UniRx observable, and the callback fires when it
                // completes. With 3 targets it completes on the event reporting index 2, because 2
                // + 1 >= 3.
                WaitTargetsReached(sceneSettings.Cinematics.CinematicTargets.Count)
                    .ToObservable()
                    .Subscribe((_) => { onFinishedCallback(); });
            }

            sceneSettings.Cinematics.Play();
        }

        public void MoveCameraTo(Transform target, float duration, Action onFinishedCallback = null)
        {
            MoveCameraTo(target.position, duration, onFinishedCallback);
        }

        /// <summary>
        /// Only x and y come from the target. The camera keeps its own z, so its depth offset is
        /// unchanged.
        /// </summary>
        public void MoveCameraTo(Vector3 targetPosition, float duration, Action onFinishedCallback = null)
        {
            var camTargetPosition = new Vector3(targetPosition.x, targetPosition.y, GameCamera.transform.position.z);

            // The tween runs in the fixed update with InQuad easing. When it starts, the injected
            // cinematics is stopped and pan-and-zoom and ProCamera2D are disabled, so nothing else
            // moves the camera during the tween.
            var tweener = GameCamera.transform.DOMove(camTargetPosition, duration)
                .SetEase(Ease.InQuad)
                .SetUpdate(UpdateType.Fixed)
                .OnStart(() => 
                {
                    pc2dCinematics.Stop();
                    pc2dPanAndZoom.enabled = false;
                    ProCamera2D.Instance.enabled = false;
                })
                .OnComplete(() =>
                {
                    // After the 500 ms wait, ProCamera2D is snapped to the same point before it is
                    // re-enabled, so it resumes from the tweened position. The callback runs last.
                    Observable.Timer(TimeSpan.FromMilliseconds(waitTimeInMiliseconds))
                    .Subscribe(x => 
                    {
                        ProCamera2D.Instance.MoveCameraInstantlyToPosition(camTargetPosition);

                        pc2dPanAndZoom.enabled = true;
                        ProCamera2D.Instance.enabled = true;

                        if (onFinishedCallback != null)
                        {
                            onFinishedCallback();
                        }
                    });
                });

            tweener.Play();
        }

        /// <summary>
        /// Adds its own temporary target-reached listener and yields one frame at a time until an
        /// event's index plus one reaches targetsCount. It then removes the listener, which ends
        /// the enumeration.
        /// </summary>
        IEnumerator WaitTargetsReached(int targetsCount)
        {
            bool isFinished = false;

            UnityEngine.Events.UnityAction<int> del = (x) =>
            {
                if (x + 1 >= targetsCount)
                {
                    isFinished = true;
                }
            };

            sceneSettings.Cinematics.OnCinematicTargetReached.AddListener(del);

            while (!isFinished)
            {
                yield return null;
            }

            sceneSettings.Cinematics.OnCinematicTargetReached.RemoveListener(del);
        }

        /// <summary>
        /// Zoom is the current size divided by the initial size, times zoom. For example, an
        /// initial size of 5, a current size of 10 and zoom 1 give 2.
        /// </summary>
        CinematicTarget CreateTarget(Transform trans, float duration = 1f
                                                    , float zoom = 1f
                                                    , EaseType easeType = EaseType.EaseOut)
        {
            var target = new CinematicTarget();

            target.TargetTransform = trans;
            target.EaseInDuration = duration;
            target.Zoom = ProCamera2D.Instance.GameCamera.orthographicSize / initialCamSize * zoom;
            target.EaseType = easeType;

            return target;
        }

        void OnCinematicsStarted()
        {
            Debug.Log("Cinematics started");
            sceneSettings.PanAndZoom.enabled = false;

            ProCamera2D.Instance.VerticalFollowSmoothness = 0f;
            ProCamera2D.Instance.HorizontalFollowSmoothness = 0f;
        }

        void OnCinematicTargetReached(int index)
        {

        }

        /// <summary>
        /// Smoothness is restored to the fixed value 0.1, not to whatever value it had before the
        /// cinematic started.
        /// </summary>
        void OnCinematicFinished()
        {
            Debug.Log("Cinematics finished");
            sceneSettings.PanAndZoom.enabled = true;

            ProCamera2D.Instance.VerticalFollowSmoothness = 0.1f;
            ProCamera2D.Instance.HorizontalFollowSmoothness = 0.1f;
        }
    }
}
