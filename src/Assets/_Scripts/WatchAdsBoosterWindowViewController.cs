/*
 * Controls the booster rewarded-ad window. On enable it subscribes to the view's three button
 * events and shows the move bonus taken from game config, and on disable it unsubscribes. OK shows
 * a blocking modal and asks the ads system for a rewarded ad. On success it records the time and a
 * loadout-bonus flag, fires the analytics signal and pops the window. A skip only pops the window,
 * and a failure opens the ads-failed modal. Close and cancel both just pop the state.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(WatchAdsBoosterWindowView))]
public class WatchAdsBoosterWindowViewController : MonoBehaviour
{
    [Inject]
    private BoosterRewardedAdsWatchSuccessfulSignal rvWatchSuccessfulSignal;

    [Inject]
    private UIEvent uiEvent;

    [Inject]
    private GameConfigGetter gameConfigGetter;

    [Inject]
    private PlayerStateDataMutator playerStateDataMutator;

    [Inject]
    private BookKeepingPlayerData bookKeepingPlayerData;

    [Inject]
    private AdsService adsService;

    [Inject]
    private AdsMainMenuSystem adsMainMenuSystem;

    private WatchAdsBoosterWindowView _view;

    private void Awake()
    {
        // Awake runs before OnEnable, so _view is set by the time OnEnable subscribes to it.
        _view = GetComponent<WatchAdsBoosterWindowView>();
    }

    private void OnEnable()
    {
        _view.onButtonOkClicked += HandleOnButtonOkClicked;
        _view.onButtonCloseClicked += HandleOnButtonCloseClicked;
        _view.onButtonCancelClicked += HandleOnButtonCancelClicked;
        // The config value is cast to int, which truncates toward zero: 3.0 gives 3 and 2.7 gives
        // 2.
        _view.SetRewardType(WinStreakRewardType.ADD_MOVE,
            (int) gameConfigGetter.GameConfig_LoadoutRewardedAds_GetMoveAddedAmount().Value);
    }

    private void OnDisable()
    {
        _view.onButtonOkClicked -= HandleOnButtonOkClicked;
        _view.onButtonCloseClicked -= HandleOnButtonCloseClicked;
        _view.onButtonCancelClicked -= HandleOnButtonCancelClicked;
    }

    private void HandleOnButtonOkClicked()
    {
        uiEvent.ShowModal(EnumState.Transition_BlockerModal);
        adsMainMenuSystem.ShowRewardedAds((isSuccess, isSkipped) =>
        {
            if (isSuccess)
            {
                Debug.Log("Booster RV watch successful");
                // The time is stored as a Unix timestamp of the current moment.
                playerStateDataMutator.SetLastLoadoutAdsTime(DateTimeUtility.GetUnixTimestampNow());
                bookKeepingPlayerData.SetIsUsingLoadoutAdsBonus(true);
                rvWatchSuccessfulSignal.Fire(AnalyticsConst.BoosterRvRewardType.ADD_MOVES);
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
            }
            else
            {
                if (isSkipped)
                {
                    uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
                }
                else
                {
                    uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal,
                        new ModalStruct("notif-ads-failed", null, null));
                }
            }
        });
    }


    private void HandleOnButtonCancelClicked()
    {
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }

    private void HandleOnButtonCloseClicked()
    {
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }
}
