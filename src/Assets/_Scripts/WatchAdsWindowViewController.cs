/*
 * Drives the coin or life watch-ads window from the shared current reward row in
 * BookKeepingAdsData. While enabled, it follows that value to set the view's reward type and
 * handles the view's buttons. OK checks that the row can still be shown, then plays a rewarded ad
 * behind a blocker modal. On success it grants the reward, prepares the reward screen, either ends
 * the session and pops this window or updates the watch count, and then opens the reward state.
 * Close and cancel end the session for the current row and pop the window.
 */
using System;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(WatchAdsWindowView))]
public class WatchAdsWindowViewController : MonoBehaviour
{
    private WatchAdsWindowView _watchAdsWindowView;

    [Inject]
    private RewardSpriteData rewardSpriteData;

    [Inject]
    private AdsMainMenuSystem _adsMainMenuSystem;

    [Inject]
    private GameConfigGetter gameConfigGetter;

    [Inject]
    private PlayerStateDataMutator playerStateDataMutator;

    [Inject]
    private BookKeepingRewardData bookKeepingRewardData;


    [Inject]
    private BookKeepingAdsData bookKeepingAdsData;

    [Inject]
    private GetRewardSignal rewardSignal;

    [Inject]
    private UIEvent uiEvent;

    /// <summary>
    /// This is created once in Awake. OnDisable clears it, which disposes the subscription but lets
    /// the container be reused on the next OnEnable.
    /// </summary>
    private CompositeDisposable disposables;
    /// <summary>
    /// This is set to false while an ad is playing and back to true at the end of the ad callback
    /// whatever the outcome, so repeat OK clicks are ignored in between.
    /// </summary>
    private bool validToClickWatchAds = true;

    private void Awake()
    {
        _watchAdsWindowView = GetComponent<WatchAdsWindowView>();
        disposables = new CompositeDisposable();
    }

    private void OnEnable()
    {
        _watchAdsWindowView.onButtonCloseClicked += HandleOnButtonCloseClicked;
        _watchAdsWindowView.onButtonOKClicked += HandleOnButtonOKClicked;
        _watchAdsWindowView.onButtonCancelClicked += HandleOnButtonCancelClicked;
        bookKeepingAdsData.incentAds_currentRewardData.Subscribe(rewardAdsData =>
        {
            // Null values are skipped, so the view keeps the last reward type it was given.
            if (rewardAdsData != null)
            {
                SetRewardType(rewardAdsData.rewardType);
            }
        }).AddTo(disposables);
    }

    private void OnDisable()
    {
        _watchAdsWindowView.onButtonCloseClicked -= HandleOnButtonCloseClicked;
        _watchAdsWindowView.onButtonOKClicked -= HandleOnButtonOKClicked;
        _watchAdsWindowView.onButtonCancelClicked -= HandleOnButtonCancelClicked;
        disposables.Clear();
    }

    private void HandleOnButtonCloseClicked()
    {
        // Value.ID is read with no null check, so a current reward row must already be set when
        // this window is closed.
        bookKeepingAdsData.EndWatchRewardedAds(bookKeepingAdsData.incentAds_currentRewardData.Value.ID);
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }

    private void HandleOnButtonOKClicked()
    {
        if (!validToClickWatchAds)
        {
            return;
        }

        var validToWatchAds = false;
        // If this check fails, the only response is the life-full modal for LIFE rows. For a COIN
        // row the click does nothing.
        validToWatchAds = _adsMainMenuSystem.CheckValidShowAds(bookKeepingAdsData.incentAds_currentRewardData.Value);
        // The type is captured now, so the callback grants the type that was current at the click
        // even if the shared value changes before the ad ends.
        var rewardType = bookKeepingAdsData.incentAds_currentRewardData.Value.rewardType;

        if (validToWatchAds)
        {
            validToClickWatchAds = false;

            uiEvent.ShowModal(EnumState.Transition_BlockerModal);
            _adsMainMenuSystem.ShowRewardedAds((isSuccess, isSkipped) =>
            {
                if (isSuccess)
                {
                    // This stays 0 for any type other than COIN or LIFE, because neither out call
                    // runs.
                    var rewardAmount = 0;
                    switch (rewardType)
                    {
                        case IAPPrizeType.COIN:
                        {
                            bookKeepingAdsData.WatchCoinRewardAds(out rewardAmount);
                            break;
                        }
                        case IAPPrizeType.LIFE:
                        {
                            bookKeepingAdsData.WatchLifeRewardAds(out rewardAmount);
                            break;
                        }
                    }

                    bookKeepingRewardData.SetRewardTitle("UI-new/window/title/watch");
                    bookKeepingRewardData.SetRewardViewData(rewardSpriteData.GetRewardViewData(rewardType,
                        rewardAmount));

                    // Validity is checked again after the grant. If the row can no longer be
                    // shown, the session is ended and this window popped. Otherwise the window
                    // stays open and shows the new watch count.
                    var isValid = _adsMainMenuSystem.CheckValidShowAds(
                        bookKeepingAdsData.incentAds_currentRewardData.Value);
                    if (!isValid)
                    {
                        bookKeepingAdsData.EndWatchRewardedAds(bookKeepingAdsData.incentAds_currentRewardData.Value
                            .ID);
                        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
                    }
                    else
                    {
                        // For example, a count of 1 or more switches the view to the watch-more
                        // text and hides the reward texts.
                        SetWatchCount(bookKeepingAdsData.currentRewardWatchCount);
                    }

                    // The reward state is opened in both branches, either after the pop or over
                    // the window that is still open.
                    uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState,
                        EnumState.MainMenu_Reward);

                    rewardSignal.Fire();
                }
                else
                {
                    if (isSkipped)
                    {
                        // A skip only closes the modal and leaves this window and the session as
                        // they are.
                        OnAdsSkipped();
                    }
                    else
                    {
                        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal,
                            new ModalStruct("notif-ads-failed", null,
                                null));
                    }
                }

                // This runs after every outcome, including failure and skip, so the OK button
                // becomes usable again.
                validToClickWatchAds = true;
            });
        }
        else
        {
            if (rewardType == IAPPrizeType.LIFE)
            {
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal,
                    new ModalStruct("notif-ads-life-full", null, null));
            }
        }
    }

    private void OnAdsSkipped()
    {
        uiEvent.CloseModal();
    }

    private void HandleOnButtonCancelClicked()
    {
        // As with close, the current reward row must be non-null here.
        bookKeepingAdsData.EndWatchRewardedAds(bookKeepingAdsData.incentAds_currentRewardData.Value.ID);
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }

    public void SetRewardType(IAPPrizeType rewardType)
    {
        _watchAdsWindowView.SetRewardType(rewardType);
    }

    public void SetWatchCount(int watchCount)
    {
        _watchAdsWindowView.SetWatchCount(watchCount);
    }
}
