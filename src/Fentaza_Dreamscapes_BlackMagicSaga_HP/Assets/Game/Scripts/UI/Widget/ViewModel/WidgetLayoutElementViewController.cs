/*
 * Drives one widget entry. It stores the view-model data and feeds the view a countdown. On click
 * it acts by widget type: it claims a daily reward, opens the periodic challenge menu or opens the
 * special offer. It listens to the view's clicks, IAP success and segmented offer store resets
 * only while enabled. It destroys its own GameObject when a reward is claimed, when an IAP offer
 * is bought or reset, or when a timed countdown passes zero. SetWidgetViewModelData must run
 * first, since the click and signal handlers return while the data is null.
 */
using UnityEngine;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using System;
using System.Collections;
using UniRx;
using System.Linq;
using Zenject;

public class WidgetLayoutElementViewController : MonoBehaviour
{
    [Inject]
    protected BookKeepingLoadData bookKeepingLoadData;

    [Inject]
    protected UIEvent _uiEvent;

    [Inject]
    private PlayerIAPDataMutator playerIAPDataMutator;
    
    [Inject]
    private BookKeepingAnalyticsData bookKeepingAnalyticsData;
    
    [Inject]
    private BookKeepingRewardData bookKeepingRewardData;

    [Inject]
    private RewardSpriteData rewardSpriteData;

    [Inject]
    private RewardClaimerSystem rewardClaimer;

    [Inject]
    private SegmentedOfferStore segmentedOfferStore;

    [Inject]
    private GetRewardSignal rewardSignal;

    [Inject]
    private ClaimAnnouncementRewardSignal claimDailyRewardSignal;

    [Inject]
    private IAPSuccessSignal iapSuccessSignal;
    
    [Inject]
    private PeriodicChallengeSystem periodicChallengeSystem;
    
    [Inject]
    private ClickLogSignal clickLogSignal;

    protected IWidgetLayoutElementView widgetLayoutElementView;
    protected WidgetViewModelData widgetViewModelData;

    /// <summary>
    /// Handle to the running countdown, kept so that new data or destruction can stop it first.
    /// </summary>
    IEnumerator coroutineTimer;

    void Awake()
    {
        // The view must sit on the same GameObject, because OnEnable subscribes to it without a
        // null check.
        widgetLayoutElementView = GetComponent<IWidgetLayoutElementView>();
    }
    protected virtual void OnEnable()
    {
        widgetLayoutElementView.OnWidgetButtonClicked += WidgetLayoutElementView_OnWidgetButtonClicked;
        iapSuccessSignal.Listen(HandleOnIAPSuccess);
        segmentedOfferStore.OnSegmentedOfferStoreReset_Evt += HandleSegmentedOfferReset;
    }
    protected virtual void OnDisable()
    {
        widgetLayoutElementView.OnWidgetButtonClicked -= WidgetLayoutElementView_OnWidgetButtonClicked;
        iapSuccessSignal.Unlisten(HandleOnIAPSuccess);
        segmentedOfferStore.OnSegmentedOfferStoreReset_Evt -= HandleSegmentedOfferReset;
    }
    void OnDestroy()
    {
        StopTimerCoroutine();
    }
    /// <summary>
    /// Clears the handle after stopping, so calling this again does nothing.
    /// </summary>
    void StopTimerCoroutine()
    {
        if (coroutineTimer != null)
        {
            StopCoroutine(coroutineTimer);
            coroutineTimer = null;
        }
    }
    /// <summary>
    /// Each handler checks the widget type itself and returns on a mismatch, so at most one of them
    /// acts per click.
    /// </summary>
    protected virtual void WidgetLayoutElementView_OnWidgetButtonClicked()
    {
        if (widgetViewModelData == null)
            return;

        HandleRewardWidgetClicked();
        HandlePeriodicChallengeWidgetClicked();
        HandleIapOfferWidgetClicked();
    }

    void HandleRewardWidgetClicked()
    {
        if (widgetViewModelData.widgetType != WidgetType.REWARD)
            return;
        // An ID that is already claimed stops here, so a second click on it grants nothing.
        if (playerIAPDataMutator.IsRewardClaimed(widgetViewModelData.ID))
            return;

        // The order here is: set the analytics source and the reward screen data, switch to
        // MainMenu_Reward, drop the entry from widgetGetRewardList, grant the rewards, mark the ID
        // claimed, fire both signals and destroy the widget.
        bookKeepingAnalyticsData.boosterFrom = AnalyticsConst.BoosterFrom.DAILY_LOGIN;

        RewardWidgetViewModelData rewardData = widgetViewModelData as RewardWidgetViewModelData;
        bookKeepingRewardData.SetRewardTitle("UI-new/window/title/daily");
        bookKeepingRewardData.SetRewardViewData(rewardSpriteData.ConvertRewardDataToRewardViewData(rewardData.rewardModel));
        bookKeepingRewardData.dailyRewardId = widgetViewModelData.ID;
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);

        bookKeepingLoadData.widgetGetRewardList.Remove(widgetViewModelData);

        rewardClaimer.ClaimRewardList(rewardData.rewardModel.ToList(), null);
        playerIAPDataMutator.ClaimReward(widgetViewModelData.ID);
        rewardSignal.Fire();
        claimDailyRewardSignal.Fire();
        DestroyWidget();
    }
    
    void HandlePeriodicChallengeWidgetClicked()
    {
        if (widgetViewModelData.widgetType != WidgetType.PERIODIC_CHALLENGE)
            return;
        
        clickLogSignal.Fire(new ClickLogData(
            AnalyticsConst.ClickLogPageId.WIDGET_PERIODIC_CHALLANGE,
            AnalyticsConst.ClickLogSource.TOP_BAR));
        periodicChallengeSystem.SetCurrentPeriodicChallengeData(widgetViewModelData.ID);
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.PeriodicChallengeMenu);
    }

    void HandleIapOfferWidgetClicked()
    {
        if (widgetViewModelData.widgetType != WidgetType.IAP_OFFER)
            return;

        IapOfferWidgetViewModelData offerData = widgetViewModelData as IapOfferWidgetViewModelData;
        bookKeepingLoadData.SetCurrentIapOffer(offerData.offerBundle);
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.IAP_SpecialOffer);
    }

    /// <summary>
    /// Any successful IAP removes an IAP offer widget. The purchased prize is not compared with
    /// this widget's offer.
    /// </summary>
    void HandleOnIAPSuccess(IAPPrizeData iapPrize)
    {
        if(widgetViewModelData == null)
            return;

        if (widgetViewModelData.widgetType != WidgetType.IAP_OFFER)
            return;

        DestroyWidget();
    }

    /// <summary>
    /// A reset of the segmented offer store removes IAP offer widgets; widgets of other types
    /// ignore it.
    /// </summary>
    void HandleSegmentedOfferReset()
    {
        if (widgetViewModelData == null)
            return;

        if (widgetViewModelData.widgetType != WidgetType.IAP_OFFER)
            return;

        DestroyWidget();
    }

    /// <summary>
    /// Any earlier countdown is stopped first. Timed data then gets a countdown that updates every
    /// frame, while untimed data gets one fixed text from GetRemainingTimeString.
    /// </summary>
    public void SetWidgetViewModelData(WidgetViewModelData data)
    {
        widgetViewModelData = data;
        StopTimerCoroutine();
        if (data.timeBased)
        {
            coroutineTimer = RefreshText();
            UniRx.MainThreadDispatcher.StartUpdateMicroCoroutine(coroutineTimer);
        }
        else
        {
            widgetLayoutElementView.SetTimerText(data.GetRemainingTimeString());
        }
        widgetLayoutElementView.SetWidgetViewModelData(data);
    }

    /// <summary>
    /// Runs one pass per frame. The loop ends on the first frame in which the remaining time is
    /// below zero, after that negative value has been shown once, and then the widget destroys
    /// itself.
    /// </summary>
    IEnumerator RefreshText()
    {
        TimeSpan remainingTime = TimeSpan.FromSeconds(0);
        do
        {
            remainingTime = widgetViewModelData.GetRemainingTime();
            widgetLayoutElementView.SetTimerText(remainingTime.ToTimeString());
            yield return null;
        } while (remainingTime.TotalSeconds >= 0);
        DestroyWidget();
    }
    void DestroyWidget()
    {
        // Unity's overloaded null check makes a coroutine step or a signal that arrives after
        // destruction skip this work.
        if(this != null && gameObject != null)
        {
            StopTimerCoroutine();
            // Deactivating first hides the widget at once, since Destroy only takes effect at the
            // end of the frame.
            gameObject.SetActive(false);
            GameObject.Destroy(gameObject);
        }
    }
}
