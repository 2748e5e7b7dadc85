// The out-of-moves panel: its back button declines the play-on (through the confirmation window when the scene has one).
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
