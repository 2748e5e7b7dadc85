/*
 * Decides where a play action leads. It opens the loadout screen when a level can be played and a
 * life is available, the lives screen when none remain, and the coming-soon screen otherwise.
 * Lives and loadout content are scoped by ChallengeId, which depends on the active scene. The
 * loadout data is stored on the shared bookkeeping object before the UI state switches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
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

    [Inject]
    private PeriodicChallengeSystem periodicChallengeSystem;

    [Inject]
    private PlayerPeriodicChallengeDataMutator playerPeriodicChallengeDataMutator;

    [Inject]
    private PlayerLevelProgressSystem playerLevelProgressSystem;

    [Inject]
    private LifeSystem lifeSystem;

    // The challenge played from the periodic challenge's menu (06), or empty for the normal levels.
    private string ChallengeId
    {
        get { return SceneManager.GetActiveScene().name == "06-Periodic-Challenge-Menu" ? periodicChallengeSystem.CurrentChallengeID : string.Empty; }
    }

    public void OpenLoadoutWindow()
    {
        var isMaxLevelReached = bookKeepingPlayerData.IsMaxLevelReached;
        if (!isMaxLevelReached && _levelGoalModel != null)
        {
            // The life value is cast to int, so a fractional value such as 0.5 counts as zero and
            // leads to the lives screen.
            var livesCur = (int)lifeSystem.CurrentLife(ChallengeId).Value;
            if(livesCur > 0)
            {
                bookKeepingMatchThreeLoadData.currentLoadoutData = CreateLoadoutData();
                // The second action given to WithAction pops back out of the current UI state; the
                // first is left null.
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
            // Records LEVEL as the reason, including the case where no level goal model is bound.
            bookKeepingUiData.progressMaxReason.Value = ProgressMaxReason.LEVEL;
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_ComingSoon);
        }
    }

    // An event level's loadout shows the challenge's progress and checkpoints and starts the level in 07.
    private LoadoutData CreateLoadoutData()
    {
        // Read once so the empty check and every lookup below use the same id.
        string challengeId = ChallengeId;
        if (string.IsNullOrEmpty(challengeId))
            return new LoadoutData(_levelGoalModel, false);

        // One less than the player's level value for the challenge is passed on, so a level value
        // of 3 gives 2.
        return new LoadoutEventData(_levelGoalModel, false)
            .WithRewardedLevelList(playerLevelProgressSystem.GetLevelValue(challengeId) - 1,
                                   periodicChallengeSystem.CurrentPeriodicChallengeData.periodicChallengeData.levelRewardData,
                                   playerPeriodicChallengeDataMutator.GetPeriodicChallengeData(challengeId).claimRewardList.ToStringList())
            .WithCustomTargetScene("07-Match-Three-Event");
    }
}
