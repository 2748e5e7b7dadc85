/*
 * Builds one goal panel per goal-progress entry at Start. When the game state signal reports
 * ON_START, it runs a timed enter, stay and exit animation on the goal window, then moves the game
 * to ON_AFTER_START. The signal is only listened to between OnEnable and OnDisable. The play
 * button reaches the same final state change directly, without waiting for the animation.
 */
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CanvasGUIGoalIntroduction : PrefabBasedMono
{
    [Inject]
    BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject]
    GameController _gameController;
    
    [Inject]
    DiContainer _container;
    
    [Inject]
    GameStateSignal _gameStateSignal;

    public GameObject panelGoalIntroductionPrefab;
    public Transform panelGoalIntroductionContainer;
    public Animator goalWindowAnimator;


    /// <summary>
    /// Extra wait added to delayGoalEnter before the window enters, so the two delays together set
    /// the lead time.
    /// </summary>
    public float delayWaitForLoadingExitAnimation = 1f;
    public float delayGoalEnter = 0.3f;
    public float delayGoalStay = 0.5f;
    public float delayGoalExit = 0.7f;

    public override void Reset()
    {
    }

    void OnEnable()
    {
        _gameStateSignal.Listen( HandleGameStateChanged );
    }

    // Use this for initialization
    void Start()
    {
        // The panel count is fixed from goalProgresses at Start; entries added later get no panel
        // here.
        var goalLength = bookKeepingMatchThreeData.goalProgresses.Count;
        for (var i = 0; i < goalLength; i++)
        {
            // Created through the DI container so the panel's injected fields are filled, and
            // parented straight under the container.
            var obj = _container.InstantiatePrefab(panelGoalIntroductionPrefab, panelGoalIntroductionContainer);
            var guiPanelGoalIntro = obj.GetComponent<GUIPanelGoalIntro>();
            guiPanelGoalIntro.SetGoalProgress(bookKeepingMatchThreeData.goalProgresses[i]);
        }
    }

    void OnDisable()
    {
        _gameStateSignal.Unlisten( HandleGameStateChanged );
    }


    public void ClickPlayButton()
    {
        OnWindowExit();
    }

    void HandleGameStateChanged( GameState newGameState )
    {
        if( newGameState == GameState.ON_START )
        {
            BeginGame();
        }
    }
    
    public void BeginGame()
    {
        StartCoroutine( InitialAnimation() );
    }

    IEnumerator InitialAnimation()
    {
        // With the defaults, the enter trigger fires 0.3 + 1 = 1.3 seconds after ON_START.
        yield return new WaitForSeconds(delayGoalEnter+delayWaitForLoadingExitAnimation);

        goalWindowAnimator.SetTrigger( "Trigger-Enter" );
        yield return new WaitForSeconds(delayGoalStay);

        goalWindowAnimator.SetTrigger( "Trigger-Exit" );
        yield return new WaitForSeconds(delayGoalExit);

        // With the defaults, ON_AFTER_START is requested 1.3 + 0.5 + 0.7 = 2.5 seconds after the
        // ON_START signal.
        OnWindowExit();
    }

    public void OnWindowExit()
    {
        _gameController.ChangeGameState(GameState.ON_AFTER_START);
    }
}
