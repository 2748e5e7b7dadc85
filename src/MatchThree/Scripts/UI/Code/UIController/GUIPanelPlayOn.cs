// The out-of-moves panel that offers to play on. Leaving it (back button) declines the offer: the confirmation
// window asks first when the scene has one, otherwise the level is lost.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

public class GUIPanelPlayOn : MonoBehaviour
{
    [Inject] private UIEvent _uiEvent;
    [Inject] private LoseSystem _loseSystem;
    [Inject] private DiContainer _container;

    public void OnBackButtonPressed()
    {
        var confirmWindow = _container.TryResolve<IConfirmPlayOnWindow>();
        if (confirmWindow != null)
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MatchThree_Confirm_PlayOn);
            confirmWindow.ShowConfirmPlayOnWindow();
            return;
        }

        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
        _loseSystem.SurrenderPlayOn();
    }
}
