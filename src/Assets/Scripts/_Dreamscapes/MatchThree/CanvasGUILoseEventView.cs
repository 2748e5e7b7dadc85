/*
 * The presentation half of the event lose window. It exposes the progress bar, window animator,
 * back button and lose sound to its controller, and forwards back-button clicks as
 * onBackToEnvironmentButtonClicked. The controller sets the order: disable the button, animate in,
 * move the bar, animate out, then enable the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CanvasGUILoseEventView : PrefabBasedMono
{
    public event Action onBackToEnvironmentButtonClicked;

    public GUIProgressBarWithCheckPoints progressBarWCheckPoints;
    public Animator loseWindowAnimator;
    public Button buttonBackToEnvironment;

    public AudioEffectPlayer loseAudioPlayer;
    
    public override void Reset()
    {
        
    }

    private void Start()
    {
        buttonBackToEnvironment.onClick.AddListener(HandleOnBackToEnvironmentButtonClicked);
    }

    private void OnDestroy()
    {
        buttonBackToEnvironment.onClick.RemoveListener(HandleOnBackToEnvironmentButtonClicked);
    }

    private void HandleOnBackToEnvironmentButtonClicked()
    {
        // Nothing is raised when no handler is attached.
        if (onBackToEnvironmentButtonClicked != null)
        {
            onBackToEnvironmentButtonClicked();
        }
    }

    public void SetupProgressBarData(ProgressCheckPointViewData progressData)
    {
        progressBarWCheckPoints.SetData(progressData);
    }

    public void SetButtonBackToEnvironment(bool enabled)
    {
        buttonBackToEnvironment.interactable = enabled;
    }

    public void SetLoseWindowAnimation(bool enter)
    {
        if (enter)
        {
            // The trigger names must match trigger parameters on the animator controller.
            loseWindowAnimator.SetTrigger("Trigger-Enter");
        }
        else
        {
            loseWindowAnimator.SetTrigger("Trigger-Exit");
        }
    }

    public void SetProgressBarValue(float value)
    {
        progressBarWCheckPoints.SetValue(value);
    }

    public void PlayLoseAudio()
    {
        // The audio player is optional, and when none is assigned the call does nothing.
        if(loseAudioPlayer == null)
        {
            return;
        }

        loseAudioPlayer.PlayAudio();
    }
}
