/*
 * Shows a countdown to a given end time in a Text and fires a one-shot expiry callback. StartTimer
 * stops any running countdown, then runs the refresh enumerator as a UniRx micro coroutine,
 * wrapped by Coroutine_RunWhileCurrent. StopTimer bumps a generation counter, so the wrapper ends
 * at its next step and a stopped or replaced countdown is not advanced again.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UITimer : MonoBehaviour
{
    private System.Collections.IEnumerator coroutineTimer;
    /// <summary>
    /// Each wrapper compares this against the value it captured at start, and only a matching
    /// wrapper keeps advancing.
    /// </summary>
    private int timerGeneration;
    private Action<UITimer> onTimerUpdate;
    public Action onTimerExpired;
    private DateTime endDateTime;
    public Text textTimer;

    private void OnDestroy()
    {
        StopTimer();
    }

    public void StartTimer(DateTime endDateTime)
    {
        StopTimer();

        SetEndDateTime(endDateTime);

        coroutineTimer = Coroutine_RefreshTimer();
        MainThreadDispatcher.StartUpdateMicroCoroutine(Coroutine_RunWhileCurrent(coroutineTimer, timerGeneration));
    }

    public void StopTimer()
    {
        if (coroutineTimer != null)
        {
            StopCoroutine(coroutineTimer);
            coroutineTimer = null;
            timerGeneration++;
        }
    }

    private IEnumerator Coroutine_RunWhileCurrent(IEnumerator routine, int generation)
    {
        // The generation is checked before MoveNext, so after StopTimer the inner routine is never
        // stepped again.
        while (generation == timerGeneration && routine.MoveNext())
        {
            yield return routine.Current;
        }
    }

    public void SetEndDateTime(DateTime endDateTime)
    {
        this.endDateTime = endDateTime;
    }

    public void SetTextTimer(TimeSpan remainingTime)
    {
        SetTextTimer(DateTimeUtility.ToTimeString(remainingTime));
    }

    public void SetTextTimer(string str)
    {
        if (textTimer != null)
        {
            textTimer.text = str;
        }
    }

    IEnumerator Coroutine_RefreshTimer()
    {
        // If the end time is already past, the loop is skipped and expiry fires on the first step.
        TimeSpan remainingTime = endDateTime.Subtract( DateTime.Now );

        while (remainingTime.TotalSeconds > 0)
        {            
            // The value is recomputed before the text update, so the last text shown can be zero
            // or negative. For example, with an end 2.5 s away, the text updates every frame until
            // the value reaches 0 or below, then the loop exits.
            remainingTime = endDateTime.Subtract( DateTime.Now );

            SetTextTimer(remainingTime);

            // Give callbackclient a hint that the time is ticking
            if (onTimerUpdate != null)
            {
                onTimerUpdate(this);
            }

            yield return null;
        }

        // Cleared so a later StopTimer does not bump the generation for a countdown that has
        // already finished.
        coroutineTimer = null;

        ActionExtensions.SafeInvokeCallback(onTimerExpired);
        // Cleared after invoking, so the callback runs once, and a caller must assign it again for
        // the next countdown.
        onTimerExpired = null;
    }
}
