/*
 * Drives ProCamera2D's cinematics component and keeps player camera control out of the way while a
 * cinematic runs. Awake takes the cinematics, pan-and-zoom and numeric boundaries components from
 * the ProCamera2D singleton. OnEnable then hooks the cinematic events, so Awake must have found
 * the cinematics component first. When a cinematic starts, panning, zooming and boundaries are
 * turned off, and they are turned back on when it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Events;

namespace Fentaza.Dreamscapes.Environment
{
    public class CinematicsController : MonoBehaviour
    {
        private const float DefaultOrthoCamSize = 5;
        [Zenject.InjectAttribute]ProCamera2D proCamera2D;
        [SerializeField] CinematicsModel cinematicsModel;

        ProCamera2DCinematics cinematics;
        ProCamera2DPanAndZoom panAndZoom;
        ProCamera2DNumericBoundaries boundaries;

        public  ProCamera2DCinematics Cinematics
        {
            get { return cinematics; }
        }

        /// <summary>
        /// Reports false rather than failing when the cinematics component was not found.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                if (Cinematics == null)
                    return false;
                return Cinematics.IsPlaying;
            }
        }

        [Inspect]
        public void Play()
        {
            Cinematics.Play();
        }

        [Inspect]
        public void Stop()
        {
            Cinematics.Stop();
        }

        /// <summary>
        /// Coroutine that ends once the target-reached event reports the last of targetsCount
        /// targets. Indexes are zero-based, so with 3 targets it finishes when index 2 arrives. The
        /// listener is removed after the wait ends.
        /// </summary>
        IEnumerator WaitTargetsReached(int targetsCount)
        {
            bool isFinished = false;
            UnityAction<int> del = (int x) =>
            {
                Debug.Log(x);
                if (x + 1 >= targetsCount)
                {
                    isFinished = true;
                }
            };
            Cinematics.OnCinematicTargetReached.AddListener(del);

            while (!isFinished)
            {
                yield return null;
            }
            Cinematics.OnCinematicTargetReached.RemoveListener(del);
        }

        /// <summary>
        /// Zoom is scaled by the current camera size relative to the default of 5. An orthographic
        /// size of 10 with zoom 1 gives 10 / 5 * 1 = 2.
        /// </summary>
        CinematicTarget CreateTarget(Transform trans, float duration = 1f, float zoom = 1f, EaseType easeType = EaseType.EaseOut)
        {
            CinematicTarget target = new CinematicTarget();
            target.TargetTransform = trans;
            target.EaseInDuration = duration;
            target.Zoom = ProCamera2D.Instance.GameCamera.orthographicSize / DefaultOrthoCamSize * zoom;
            target.EaseType = easeType;

            return target;
        }

        void Awake()
        {
            cinematics = ProCamera2D.Instance.GetComponent<ProCamera2DCinematics>();
            panAndZoom = ProCamera2D.Instance.GetComponent<ProCamera2DPanAndZoom>();
            boundaries = ProCamera2D.Instance.GetComponent<ProCamera2DNumericBoundaries>();
        }

        void OnEnable()
        {
            Cinematics.OnCinematicStarted.AddListener(OnCinematicsStarted);
            Cinematics.OnCinematicTargetReached.AddListener(OnCinematicTargetReached);
            Cinematics.OnCinematicFinished.AddListener(OnCinematicFinished);
        }

        /// <summary>
        /// Removes the same handlers added in OnEnable, so repeated enable and disable cycles do
        /// not stack listeners.
        /// </summary>
        void OnDisable()
        {
            Cinematics.OnCinematicStarted.RemoveListener(OnCinematicsStarted);
            Cinematics.OnCinematicTargetReached.RemoveListener(OnCinematicTargetReached);
            Cinematics.OnCinematicFinished.RemoveListener(OnCinematicFinished);
        }

        void OnCinematicsStarted()
        {
            panAndZoom.enabled = false;
            boundaries.enabled = false;
          
        }

        void OnCinematicTargetReached(int index)
        {
        }

        void OnCinematicFinished()
        {
            panAndZoom.enabled = true;
            boundaries.enabled = true;
        }

    }
}
