using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;

public class UIOpenLoadout : MonoBehaviour
{
	[Inject]
    private PlayerStateData playerStateData;

    [Inject]
    private BookKeepingPlayerData bookKeepingPlayerData;

    [Inject]
    private BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;

    [InjectOptional]
    private LevelGoalModel _levelGoalModel;

    [Inject]
    private UIEvent _uiEvent;

    [Inject]
    private BookKeepingUiData bookKeepingUiData;

    public void OpenLoadoutWindow()
    {
        var isMaxLevelReached = bookKeepingPlayerData.IsMaxLevelReached;
        if (!isMaxLevelReached && _levelGoalModel != null)
        {
            var livesCur = (int)playerStateData.life.Value;
            if(livesCur > 0)
            {
                bookKeepingMatchThreeLoadData.currentLoadoutData = new LoadoutData(_levelGoalModel, false);
                bookKeepingMatchThreeLoadData.currentLoadoutData = bookKeepingMatchThreeLoadData.currentLoadoutData.WithAction
                (
                    null,
                    () => {
                        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
                    }
                );
                
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Generic_Loadout);
            }
            else
            {
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Lives);
            }
        }
        else
        {
            bookKeepingUiData.progressMaxReason.Value = ProgressMaxReason.LEVEL;
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_ComingSoon);
        }
    }
}
