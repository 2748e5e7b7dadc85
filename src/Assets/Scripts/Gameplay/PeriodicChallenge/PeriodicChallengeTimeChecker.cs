/*
 * Polls the current challenge's remaining time every frame on UniRx's micro-coroutine runner. When
 * the time runs out, it shows an expiry modal once and passes BackToEnvironment as two of the
 * modal's callbacks, which load the environment scene through the loading screen. The loop exits
 * early if this object is destroyed or the current challenge is cleared.
 */
using System.Collections;
using Fentaza.Dreamscapes;
using UniRx;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes.UI;
using System;

public class PeriodicChallengeTimeChecker : MonoBehaviour
{
    [Inject]
    UIEvent uiEvent;
    [Inject]
    SetModalSignal _setModalSignal;
    [Inject]
    PeriodicChallengeSystem periodicChallengeSystem;
    [Inject]
    private ZenjectSceneLoader sceneLoader;

    /// <summary>
    /// Guards OnTimerExpired so the expiry modal is shown at most once per component.
    /// </summary>
    bool isExpired = false;

    private IEnumerator coroutineEventTimer;
    /// <summary>
    /// Set in OnDestroy and checked by the loop each frame, because the micro-coroutine runs on
    /// MainThreadDispatcher rather than on this component.
    /// </summary>
    bool objectDestroyed = false;

    void Start()
    {
        StartEventTimer();
    }

    void OnDestroy()
    {
        StopEventTimer();
        objectDestroyed = true;
    }

    void StartEventTimer()
    {
        StopEventTimer();

        coroutineEventTimer = Coroutine_RefreshEventTimer();
        MainThreadDispatcher.StartUpdateMicroCoroutine(coroutineEventTimer);
    }

    void StopEventTimer()
    {
        if (coroutineEventTimer != null)
        {
            StopCoroutine(coroutineEventTimer);
            coroutineEventTimer = null;
        }
    }

    IEnumerator Coroutine_RefreshEventTimer()
    {
        // With no current challenge the loop never starts and no modal appears.
        if (periodicChallengeSystem.CurrentPeriodicChallengeData != null)
        {
            var remainingTimeSpan = periodicChallengeSystem.CurrentPeriodicChallengeData.GetRemaningTime();

            while (remainingTimeSpan.TotalSeconds > 0)
            {
                if (objectDestroyed)
                {
                    break;
                }

                if (periodicChallengeSystem.CurrentPeriodicChallengeData != null)
                {
                    remainingTimeSpan = periodicChallengeSystem.CurrentPeriodicChallengeData.GetRemaningTime();
                }
                else
                {
                    break;
                }
                yield return null;
            }

            // A challenge already expired at start reaches this point at once and shows the modal.
            // An early exit through a destroyed object or a cleared challenge keeps the last
            // positive reading and skips the modal.
            if (remainingTimeSpan.TotalSeconds <= 0)
            {
                OnTimerExpired();
            }
        }

        StopEventTimer();
    }

    private void OnTimerExpired()
    {
        if (!isExpired)
        {
            isExpired = true;
            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-periodic-challenge-expired", BackToEnvironment, null, BackToEnvironment));
        }
    }

    void BackToEnvironment()
    {
        SceneLoaderWrapper.LoadLoadingScreenToScene("04-Environment", sceneLoader);
    }
}
