/*
 * Plays a remaining-move warning on a character animator once the limit falls to or below
 * ruleLimitToShowRemainingMoveUI. Limit changes and game state changes run the same check, so a
 * limit that is already low also triggers it when the game reaches ON_AFTER_START. The warning
 * waits for ON_AFTER_START and the end of the tutorial. A win stops a warning that is still
 * running.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class CanvasGUIRemainingMove : PrefabBasedMono
{
    [Inject]
    RuleLimitChanged ruleLimitChanged;
    [Inject]
    MatchThreeSetting matchThreeSetting;
    [Inject]
    Fentaza.Dreamscapes.BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject]
    GameRule gameRule;
    [Inject]
    GameStateSignal gameStateSignal;
    [Inject]
    GameController gameController;
    /// <summary>
    /// Only ever set to true in this class, so the warning plays at most once per instance.
    /// </summary>
    bool uiShown = false;
    Coroutine coroutineAnimation;

    public AnimatorOnOff animatorOnOffCharacter;

    public override void Reset()
    {
    }
    void OnEnable()
    {
        ruleLimitChanged.Listen( HandleRuleLimitChanged );
        gameStateSignal.Listen( HandleGameStateChanged );
    }

    void OnDisable()
    {
        ruleLimitChanged.Unlisten( HandleRuleLimitChanged );
        gameStateSignal.Unlisten( HandleGameStateChanged );
    }

    void HandleRuleLimitChanged( float currLimit, float prevLimit )
    {
        ShowRemainingMoveUI( currLimit);
    }

    void HandleGameStateChanged( GameState newGameState )
    {
        // On a state change, gameRule.currentProgress stands in as the limit value for the same
        // check.
        ShowRemainingMoveUI( gameRule.currentProgress );
    }

    void ShowRemainingMoveUI( float currLimit)
    {
        // For example, with a threshold of 5, a limit of 6 returns here, while a limit of 5 or
        // less goes on.
        if( currLimit > matchThreeSetting.ruleLimitToShowRemainingMoveUI )
            return;

        if (bookKeepingMatchThreeData.Win) // if winning then stop animation if exist
        {
            // A running warning is stopped and the animator turned off; on a win the method
            // returns in either case.
            if( coroutineAnimation != null )
            {
                StopCoroutine( coroutineAnimation );
                coroutineAnimation = null;

                if( animatorOnOffCharacter != null )
                {
                    animatorOnOffCharacter.Animate( false );
                }
            }
            return;
        }

        if( uiShown )
            return;

        if( gameController.currentGameState != GameState.ON_AFTER_START ) 
            return;

        if( bookKeepingMatchThreeData.tutorialEnd == false )
            return;

        uiShown = true;
        coroutineAnimation = StartCoroutine( Coroutine_ShowRemainingMoveUI() );
    }

    IEnumerator Coroutine_ShowRemainingMoveUI()
    {
        if( animatorOnOffCharacter != null )
        {
            animatorOnOffCharacter.Animate( true );
        }

        // The character stays on for remainingMoveShowDelay seconds and is then turned off.
        yield return new WaitForSeconds( matchThreeSetting.remainingMoveShowDelay );

        if( animatorOnOffCharacter != null )
        {
            animatorOnOffCharacter.Animate( false );
        }
    }
}
