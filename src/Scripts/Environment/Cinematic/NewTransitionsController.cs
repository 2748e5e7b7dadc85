/*
 * Wraps the enter and exit transitions of the ProCamera2DTransitionsFX singleton, logging only in
 * debug builds and optionally running a callback when the transition ends. A callback goes on the
 * shared end hook and clears that hook after it runs, so it fires once. A later call with a
 * callback replaces a pending one, and a call without a callback leaves any pending hook in place.
 */
using UnityEngine;
using System;
using Com.LuisPedroFonseca.ProCamera2D;

namespace Fentaza.Dreamscapes.Environment
{
    public class NewTransitionsController
    {
        public NewTransitionsController()
        {

        }

        public void Enter(Action onFinishedCallback = null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Enter Transition");
            }

            if (onFinishedCallback != null)
            {
                // The hook is cleared after the callback returns, so a hook set from inside the
                // callback is cleared as well.
                ProCamera2DTransitionsFX.Instance.OnTransitionEnterEnded = () => 
                {
                    onFinishedCallback();
                    ProCamera2DTransitionsFX.Instance.OnTransitionEnterEnded = null;
                };
            }

            ProCamera2DTransitionsFX.Instance.TransitionEnter();
        }

        public void Exit(Action onFinishedCallback = null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Exit Transition");
            }

            if (onFinishedCallback != null)
            {
                ProCamera2DTransitionsFX.Instance.OnTransitionExitEnded = () =>
                {
                    onFinishedCallback();
                    ProCamera2DTransitionsFX.Instance.OnTransitionExitEnded = null;
                };
            }

            ProCamera2DTransitionsFX.Instance.TransitionExit();
        }
    }
}
