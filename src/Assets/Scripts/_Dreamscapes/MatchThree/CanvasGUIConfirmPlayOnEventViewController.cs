/*
 * Connects the confirm-play-on view to the life and lose systems. On Start it reads the current
 * and maximum life for the state id in bookKeepingMatchThreeLoadData, builds the flag row, and
 * subscribes to the view's button events. ShowConfirmPlayOnWindow, the IConfirmPlayOnWindow entry
 * point, animates the last lit flag. Close pops the UI state and then surrenders the play-on. Keep
 * playing only closes the modal.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(CanvasGUIConfirmPlayOnEventView))]
public class CanvasGUIConfirmPlayOnEventViewController : MonoBehaviour, IConfirmPlayOnWindow
{
    [Inject]
    private LifeSystem lifeSystem;
    [Inject]
    private BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;
    [Inject]
    private UIEvent _uiEvent;
    [Inject]
    private LoseSystem _loseSystem;

    private CanvasGUIConfirmPlayOnEventView canvasGUIConfirmPlayOnEventView;

    private void Awake()
    {
        canvasGUIConfirmPlayOnEventView = GetComponent<CanvasGUIConfirmPlayOnEventView>();
    }

    private void Start()
    {
        // Life and maximum are both read for the same state id, so the lit count and the row
        // length describe the same life pool.
        int life = (int)lifeSystem.CurrentLife(bookKeepingMatchThreeLoadData.currentStateId).Value;
        int maxLife = lifeSystem.LifeAmountMax(bookKeepingMatchThreeLoadData.currentStateId);

        canvasGUIConfirmPlayOnEventView.SetLife(life, maxLife);

        // The events are subscribed after the row is filled, and they are unsubscribed in
        // OnDestroy.
        canvasGUIConfirmPlayOnEventView.onCloseButtonClickedEvent += HandleOnCloseButtonClicked;
        canvasGUIConfirmPlayOnEventView.onKeepPlayingButtonClickedEvent += HandleOnKeepPlayingButtonClicked;
    }

    private void OnDestroy()
    {
        canvasGUIConfirmPlayOnEventView.onCloseButtonClickedEvent -= HandleOnCloseButtonClicked;
        canvasGUIConfirmPlayOnEventView.onKeepPlayingButtonClickedEvent -= HandleOnKeepPlayingButtonClicked;
    }

    public void ShowConfirmPlayOnWindow()
    {
        canvasGUIConfirmPlayOnEventView.AnimateLastFlag();
    }

    private void HandleOnCloseButtonClicked()
    {
        // The UI state is popped first, and only then is the lose system told that the player
        // declined to continue.
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
        _loseSystem.SurrenderPlayOn();
    }

    private void HandleOnKeepPlayingButtonClicked()
    {
        _uiEvent.CloseModal();
    }
}
