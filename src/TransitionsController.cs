/*
 * Wraps ProCamera2D's transitions singleton so callers can run an enter or exit transition and get
 * a single callback when it ends.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using System;

namespace Fentaza.Dreamscapes.Environment
{
    public class TransitionsController : MonoBehaviour
    {

        ProCamera2DTransitionsFX transitionsFx;

        public ProCamera2DTransitionsFX TransitionFx
        {
            get { return transitionsFx; }
        }

        public void Enter(Action onFinishedCallback = null)
        {
            if (onFinishedCallback != null)
            {
                // The handler runs the callback once and then clears itself, so a later transition
                // does not call it again. Without a callback the handler field is left as it was.
                transitionsFx.OnTransitionEnterEnded = () =>
                {
                    onFinishedCallback();
                    transitionsFx.OnTransitionEnterEnded = null;
                };
            }
            transitionsFx.TransitionEnter();
        }

        public void Exit(Action onFinishedCallback = null)
        {
            if (onFinishedCallback != null)
            {
                transitionsFx.OnTransitionExitEnded = () =>
                {
                    onFinishedCallback();
                    transitionsFx.OnTransitionExitEnded = null;
                };
            }
            transitionsFx.TransitionExit();
        }

        // Use this for initialization
        void Awake()
        {
            // The transitions singleton is taken in Awake, so Enter and Exit need Awake to have
            // run.
            transitionsFx = ProCamera2DTransitionsFX.Instance;
        }

        void Start()
        {

        }

    }
}
