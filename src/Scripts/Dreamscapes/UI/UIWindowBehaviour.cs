/*
 * Plays a window's enter and exit animations on a child Animator and reports when they finish.
 * OnWindowShown and OnWindowHidden raise the window events and reset the Animator to the chosen
 * state. If CanPlayAnimation allows, the state is then started from the beginning. Afterwards the
 * code either polls each frame until that state completes or invokes the callback at once.
 * isPlayingAnimation is the shared flag that tells the listening step whether playback actually
 * started.
 */
using System.Collections;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    public partial class UIWindowBehaviour : MonoBehaviour
    {
        public EnumWindowName name;
        public Animator windowTweenable;
        public Canvas canvas;
        private GraphicRaycaster __raycaster;
        public GraphicRaycaster graphicRaycaster
        {
            get {
                if (__raycaster == null)
                {
                    __raycaster = GetComponent<GraphicRaycaster>();
                }

                return __raycaster;
            }
        }

        const string ENTER_ANIMATOR_STATE = "Enter";
        const string EXIT_ANIMATOR_STATE = "Exit";
        const string DEFAULT_ANIMATOR_STATE = "Default";

        const string BASE_ENTER_ANIMATION_KEY = "Window@Enter";
        const string BASE_EXIT_ANIMATION_KEY = "Window@Exit";
        const string BASE_DEFAULT_ANIMATION_KEY = "Window@Default";

        /// <summary>
        /// Set only by PlayAnimationFromStart and cleared by ResetAnimationState, so it must be
        /// read right after PlayAnimation, before any later reset clears it.
        /// </summary>
        bool isPlayingAnimation = false;

        public event Action OnWindowActive_Evt;
        public event Action OnWindowBeforeInactive_Evt;
        public event Action OnWindowInactive_Evt;

        AnimationClip[] __animationClips = null;
        /// <summary>
        /// The controller's clips are read once and cached. The value stays null while no Animator
        /// or controller is assigned, and is not refreshed if the controller changes afterwards.
        /// </summary>
        AnimationClip[] animationClips
        {
            get {
                if (__animationClips == null && windowTweenable != null && windowTweenable.runtimeAnimatorController != null)
                {
                    __animationClips = windowTweenable.runtimeAnimatorController.animationClips;
                }

                return __animationClips;
            }
        }

        /// <summary>
        /// Editor Reset: takes the first direct child that has an Animator, and finds or adds a
        /// Canvas only when none is assigned.
        /// </summary>
        private void Reset()
        {
            //' Find and set window tweenable.
            for (var i = 0; i < transform.childCount; i++)
            {
                var animator = transform.GetChild(i).GetComponent<Animator>();
                if (animator != null)
                {
                    windowTweenable = animator;
                    break;
                }
            }

            if (canvas == null)
            {
                //' Find and set canvas.
                canvas = gameObject.GetComponentInChildren<Canvas>();
                if (canvas == null)
                {
                    //' Add if not exist
                    canvas = gameObject.AddComponent<Canvas>();
                }
            }
        }

        public void OnWindowShown(Action showCompleteCallback = null)
        {
            OnWindowActive_Evt.SafeInvokeCallback();
            this.PlayAnimationAndListenCallback(ENTER_ANIMATOR_STATE, showCompleteCallback);
        }

        public void OnWindowHidden(Action hideCompleteCallback = null)
        {
            OnWindowBeforeInactive_Evt.SafeInvokeCallback();
            this.PlayAnimationAndListenCallback(EXIT_ANIMATOR_STATE, hideCompleteCallback);
            // Raised right after the exit animation starts, not when it ends; only
            // hideCompleteCallback waits for completion.
            OnWindowInactive_Evt.SafeInvokeCallback();
        }

        void PlayAnimationAndListenCallback(string stateName, Action callback)
        {
            PlayAnimation(stateName);

            ListenAnimationCompletedCallback(stateName, callback);
        }

        void PlayAnimation(string stateName)
        {
            // Resetting first freezes the Animator near the end of the state and clears
            // isPlayingAnimation. So when playback is not allowed, the window snaps to the state's
            // final pose and the callback runs immediately.
            ResetAnimationState(stateName);

            if(!CanPlayAnimation(stateName))
                return;

            PlayAnimationFromStart(stateName);
        }

        void ListenAnimationCompletedCallback(string stateName, Action callback)
        {
            if (isPlayingAnimation) {
                StartCoroutine(CheckAnimationCompleted(stateName, callback));
            }
            else {
                callback.SafeInvokeCallback();
            }
        }

        bool CanPlayAnimation(string stateName)
        {
            if (windowTweenable == null)
            {
                return false;
            }

            if(!HasCustomAnimationClip(stateName))
                return false;

            return true;
        }

        void PlayAnimationFromStart(string stateName)
        {
            // Speed has to be restored because ResetAnimationState leaves it at 0; playing layer 0
            // from normalized time 0 restarts the state even when it is already current.
            windowTweenable.speed = 1f;
            windowTweenable.Play(stateName, 0, 0);
            isPlayingAnimation = true;
        }

        bool HasCustomAnimationClip(string stateName)
        {
            var clipKey = string.Empty;

            // Maps an animator state name to its clip name, for example Exit to Window@Exit.
            switch(stateName)
            {
                case ENTER_ANIMATOR_STATE:
                    clipKey = BASE_ENTER_ANIMATION_KEY;
                    break;

                case DEFAULT_ANIMATOR_STATE:
                    clipKey = BASE_DEFAULT_ANIMATION_KEY;
                    break;

                case EXIT_ANIMATOR_STATE:
                    clipKey = BASE_EXIT_ANIMATION_KEY;
                    break;
            }

            if(animationClips == null) {
                return false;
            }

            return !animationClips.Any(clip => clip.name == clipKey);
        }

        IEnumerator CheckAnimationCompleted(string stateName, Action animationCompleteCallback) {
            if(windowTweenable == null)
            {
                animationCompleteCallback.SafeInvokeCallback();
                yield break;
            }

            // Polls once per frame until the state reports completion; while the Animator is in
            // some other state, the callback keeps waiting.
            while (true) {
                if (windowTweenable.CheckAnimatorStateIsCompleted(stateName))
                {
                    // Re-freezing holds the final pose and clears isPlayingAnimation before the
                    // callback runs.
                    ResetAnimationState(stateName);
                    animationCompleteCallback.SafeInvokeCallback();
                    yield break;
                }
                yield return null;
            }
        }

        void ResetAnimationState(string stateName)
        {
            if(windowTweenable != null) {
                // Normalized time 0.99 is just short of the end, so CheckAnimatorStateIsCompleted,
                // which needs more than 1, does not count this frozen pose as finished.
                windowTweenable.Play(stateName, 0, 0.99f);
                windowTweenable.speed = 0;
            }
            isPlayingAnimation = false;
        }
    }

    public static class UnityAnimatorExtension
    {
        /// <summary>
        /// A state counts as complete once layer 0 is in that state, its normalized time exceeds 1
        /// (one full play, e.g. 1.02 just past the clip's end), and no transition is running.
        /// </summary>
        public static bool CheckAnimatorStateIsCompleted(this Animator animator, string animationName)
        {
            var state = animator.GetCurrentAnimatorStateInfo(0);
            return state.IsName(animationName)
                && animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f
                && !animator.IsInTransition(0);
        }
    }
}
