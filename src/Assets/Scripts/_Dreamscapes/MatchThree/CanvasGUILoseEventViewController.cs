/*
 * Runs the lose sequence for a periodic challenge match. Start disables the back button, builds
 * the progress bar from the challenge's level reward data and claimed rewards, and looks up the
 * header's animator and canvas. ShowLoseWindow switches to the lose state, locks the header, plays
 * the enter animations and starts a coroutine. The coroutine waits, animates the bar from the
 * origin level to the current level, plays the exit animation, waits again, and only then enables
 * the back button. That button leaves match three through the quit system.
 */
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(CanvasGUILoseEventView))]
public class CanvasGUILoseEventViewController : MonoBehaviour, ILoseWindow
{
    [Inject]
    private UIEvent _uiEvent;
    [Inject]
    private QuitSystem _quitSystem;
    [Inject]
    private PeriodicChallengeSystem periodicChallengeSystem;
    [Inject]
    private PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject]
    private PlayerPeriodicChallengeDataMutator playerPeriodicChallengeDataMutator;
    [Inject]
    private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject]
    private HeaderUIEventViewController _headerUI;

    private CanvasGUILoseEventView canvasGUILoseEventView;
    private Canvas canvasUICurrency;

    private Animator headerWindowAnimator;

    /// <summary>
    /// Seconds to wait after the window appears before the bar starts moving.
    /// </summary>
    public float startAnimationTime = 1.8f;
    /// <summary>
    /// Seconds the bar takes to go from origin to target level; zero makes each step infinite,
    /// which the clamp turns into an instant jump.
    /// </summary>
    public float decrementAnimationTime = 2.0f;
    /// <summary>
    /// Seconds between the exit animation and the back button becoming usable.
    /// </summary>
    public float finishAnimationTime = 1.8f;

    private void Awake()
    {
        canvasGUILoseEventView = GetComponent<CanvasGUILoseEventView>();
    }

    private void Start()
    {
        SetButtonBackToEnvironment(false);
        SetupProgressBarData();

        canvasGUILoseEventView.onBackToEnvironmentButtonClicked += BackToEnvironment;

        // These take the first Animator and Canvas found on the header or its children, and
        // ShowLoseWindow uses both, so Start must run before it.
        headerWindowAnimator = _headerUI.GetComponentInChildren<Animator>();
        canvasUICurrency = _headerUI.GetComponentInChildren<Canvas>();
    }

    private void OnDestroy()
    {
        canvasGUILoseEventView.onBackToEnvironmentButtonClicked -= BackToEnvironment;
    }

    private void SetupProgressBarData()
    {
        // The same minus-one offset is applied here and in the coroutine, so the initial bar and
        // the animated values use one scale.
        ProgressCheckPointViewData progressData = new ProgressCheckPointViewData(playerLevelProgressSystem.GetLevelValue(periodicChallengeSystem.CurrentChallengeID) - 1,
                                                                                 periodicChallengeSystem.CurrentPeriodicChallengeData.periodicChallengeData.levelRewardData,
                                                                                 playerPeriodicChallengeDataMutator.GetPeriodicChallengeData(periodicChallengeSystem.CurrentChallengeID).claimRewardList.ToStringList());
        canvasGUILoseEventView.SetupProgressBarData(progressData);
    }

    private void SetButtonBackToEnvironment(bool enabled)
    {
        canvasGUILoseEventView.SetButtonBackToEnvironment(enabled);
    }

    public void ShowLoseWindow()
    {
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MatchThree_Lose);
        // The button is disabled again in case it was enabled by an earlier run of the sequence.
        SetButtonBackToEnvironment(false);

        _headerUI.SetCanvasGroupInteractable(false);
        canvasUICurrency.enabled = true;

        headerWindowAnimator.SetTrigger("Trigger-Enter");
        canvasGUILoseEventView.SetLoseWindowAnimation(true);

        AnimateProgressBar();
    }

    private void AnimateProgressBar()
    {
        canvasGUILoseEventView.PlayLoseAudio();
        StartCoroutine(Coroutine_AnimateProgressBar());
    }

    IEnumerator Coroutine_AnimateProgressBar()
    {
        yield return new WaitForSeconds(startAnimationTime);

        // Example: originLevel 5 and a current level of 3 move the bar from 4 down to 2.
        int  originLevel = bookKeepingMatchThreeData.originLevel - 1;
        int  targetLevel = playerLevelProgressSystem.GetLevelValue(periodicChallengeSystem.CurrentChallengeID) - 1;

        float timer = 0;
        float value = 0;

        while (timer < 1f)
        {
            // timer is progress from 0 to 1; with decrementAnimationTime 2 at 60 frames per second
            // each frame adds about 0.0083, so the sweep takes about 120 frames.
            timer += Time.deltaTime / decrementAnimationTime;
            if (timer > 1f)
            {
                // Clamping makes the last frame land exactly on targetLevel before the loop ends.
                timer = 1f;
            }
            value = Mathf.Lerp(originLevel, targetLevel, timer);
            canvasGUILoseEventView.SetProgressBarValue(value);

            yield return null;
        }

        // The exit animation starts only after the bar has reached its target.
        canvasGUILoseEventView.SetLoseWindowAnimation(false);

        yield return new WaitForSeconds(finishAnimationTime);

        // The player can leave only after every animation has finished.
        SetButtonBackToEnvironment(true);

        yield return null;
    }

    public void BackToEnvironment()
    {
         _quitSystem.QuitFromMatchThree();
    }
}
