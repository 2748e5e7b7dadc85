/*
 * Static helpers that show or hide a UIWindowBehaviour around its enter and exit animations, and
 * wrap both actions as UniRx observables. Showing turns on the canvas, its sorting override, the
 * raycaster and child particles before the enter animation. Hiding turns particles off at once,
 * but disables the canvas and raycaster only after the exit animation completes.
 */
using System;
using UniRx;
using UnityEngine;

namespace Fentaza.Dreamscapes.UI
{
    public class UIWindowGroup
    {
        public static void ShowWindow(UIWindowBehaviour window, System.Action showCompleteCallback) 
        {

            var canvas = window.canvas;
            if(canvas != null)
            {
                canvas.enabled = true;
                canvas.overrideSorting = true;

                if (window.graphicRaycaster != null)
                {
                    window.graphicRaycaster.enabled = true;
                }
            }

            ActivateParticles(window, true);
            window.OnWindowShown(() => showCompleteCallback.SafeInvokeCallback());
        }

        public static void HideWindow(UIWindowBehaviour window, System.Action hideCompleteCallback)
        {
            if(window == null) {
                hideCompleteCallback.SafeInvokeCallback();
                return;
            }

            ActivateParticles(window, false);
            // Canvas and raycaster stay enabled until the exit animation reports completion, so
            // the window stays drawn and keeps receiving raycasts while it animates out.
            window.OnWindowHidden(() => {

                if(window.canvas != null)
                {
                    window.canvas.enabled = false;
                    if (window.graphicRaycaster != null)
                    {
                        window.graphicRaycaster.enabled = false;
                    }
                }
                
                hideCompleteCallback.SafeInvokeCallback();
            });
        }

        static void ActivateParticles(UIWindowBehaviour window, bool isActivate)
        {
            var particles = window.GetComponentsInChildren<ParticleSystem>();
            if(particles.Length == 0)
                return;

            for(var i = 0; i < particles.Length; i++) {
                particles[i].gameObject.SetActive(isActivate);
            }  
        }

        public static IObservable<Unit> ShowWindowStream(UIWindowBehaviour window)
        {
            // Cold stream: ShowWindow runs on each subscription, then emits one Unit and completes
            // when the enter animation finishes. Disposing the subscription does not stop the
            // show.
            return Observable.Create<Unit>((obs) => {
                UIWindowGroup.ShowWindow(window, () => {
                    obs.OnNext(Unit.Default);
                    obs.OnCompleted();
                });
                return Disposable.Empty;
            });
        }

        public static IObservable<Unit> HideWindowStream(UIWindowBehaviour window)
        {
            return Observable.Create<Unit>((obs) => {
                // Same pattern for hiding; a null window makes HideWindow complete the stream
                // right away.
                UIWindowGroup.HideWindow(window, () => {
                    obs.OnNext(Unit.Default);
                    obs.OnCompleted();
                });
                return Disposable.Empty;
            });
        }

    }
}
