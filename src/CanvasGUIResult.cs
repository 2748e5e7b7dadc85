/*
 * Shows the match-three result screen when the game state changes. On a win it switches the music
 * to the win transition, enables the header currency canvas and plays its enter animation, moves
 * the UI to the result state, and shows the result window with particles. It then fills in the
 * coin labels and waits before letting the player leave. On a loss it hides the window and the
 * currency canvas. Awake subscribes to the state signal before Start wires up the header
 * references and the button, and OnDestroy releases all three.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Audio;
using UniRx;
using Fentaza.Dreamscapes.UI;

public class CanvasGUIResult : PrefabBasedMono
{
    [Inject]
    private GameStateSignal _gameStateAfterSignal;

    [Inject]
    private UIEvent _uievent;

    [Inject]
    private MatchThreePostWinManager _matchThreePostWinManager;

    [Inject]
    private PlayerStateData playerStateData;

    [Inject]
    private BookKeepingMatchThreeData bookKeepingMatchThreeData;

    /// <summary>
    /// Makes sure the result window's "Trigger-Exit" animation fires only once, however many times
    /// the back button is tapped.
    /// </summary>
    protected bool animatedWin = false;

    public GameObject resultWindowContainer;
    public UnityEngine.UI.Button buttonBackToEnvironment;
    [Header("Win Stuff")]
    public Animator resultWindowAnimator;
    public GameObject particleWin;
    public Text textCollectedCoin;
    public GameObject textTapToContinue;
    public float tapToContinueInteractableDelay;

    [Inject]
    private HeaderUIViewController _headerUI;
    private Text textCoin;
    private Canvas canvasUICurrency;
    private Animator headerWindowAnimator;

    private IDisposable disposableStar;

    public override void Reset()
    {

    }

    private void Awake()
    {
        _gameStateAfterSignal.Listen(OnGameStateAfterChanged);
    }

    private void Start()
    {
        // Binds the player's star count to the header label. The subscription is kept so OnDestroy
        // can dispose of it.
        disposableStar = playerStateData.star.SubscribeToText(_headerUI.labelStar);
        // The header animator and canvas are found among the header's children. OnWin and OnLose
        // use them, so they rely on Start having already run.
        headerWindowAnimator = _headerUI.GetComponentInChildren<Animator>();
        canvasUICurrency = _headerUI.GetComponentInChildren<Canvas>();

        textCoin = _headerUI.labelCoin;

        buttonBackToEnvironment.onClick.AddListener(BackToEnvironment);
    }

    private void OnDestroy()
    {
        disposableStar.Dispose();
        _gameStateAfterSignal.Unlisten(OnGameStateAfterChanged);
        buttonBackToEnvironment.onClick.RemoveListener(BackToEnvironment);
    }

    private void OnGameStateAfterChanged(GameState newGameState)
    {
        if (newGameState == GameState.ON_WIN)
        {
            OnWin();
        }
        else if (newGameState == GameState.ON_LOSE)
        {
            OnLose();
        }
    }

    public void SetButtonBackToEnvironment(bool enabled)
    {
        buttonBackToEnvironment.interactable = enabled;
    }

    public void BackToEnvironment()
    {
        // Only the first call plays the exit animation, but every call still goes to the post-win
        // manager.
        if (!animatedWin)
        {
            animatedWin = true;
            resultWindowAnimator.SetTrigger("Trigger-Exit");
        }

        // The button is disabled only when the post-win manager returns true; a false result
        // leaves it clickable for another tap.
        if (_matchThreePostWinManager.BackToEnvironmentAfterWin())
        {
            SetButtonBackToEnvironment(false);
        }
    }

    private void OnWin()
    {
        AudioControlManager.Instance.bgmManager.TransitionToWin();
        
        canvasUICurrency.enabled = true;

        headerWindowAnimator.SetTrigger("Trigger-Enter");

        _uievent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MatchThree_Result);

        resultWindowContainer.SetActive(true);

        resultWindowAnimator.SetTrigger("Trigger-Enter");
        particleWin.SetActive(true);

        // The button stays disabled until AnimateCoinText has waited out
        // tapToContinueInteractableDelay.
        SetButtonBackToEnvironment(false);
        BeginAnimateCoin();
    }

    private void OnLose()
    {
        resultWindowContainer.SetActive(false);
        canvasUICurrency.enabled = false;

        SetButtonBackToEnvironment(false);
    }

    private void BeginAnimateCoin()
    {
        int oldCoin = bookKeepingMatchThreeData.coinBegin;

        StartCoroutine(AnimateCoinText(oldCoin));
    }

    private IEnumerator AnimateCoinText(int oldCoin)
    {
        textCoin.text = oldCoin.ToString();

        textCoin.text = playerStateData.coin.Value.ToString();

        textCollectedCoin.text = bookKeepingMatchThreeData.collectedCoin.Value.ToString();

        // Waits the configured delay before enabling the back button. With a delay of 1.5, the
        // player can leave 1.5 seconds after the win.
        yield return new WaitForSeconds(tapToContinueInteractableDelay);

        SetButtonBackToEnvironment(true);

        yield return null;
    }
}
