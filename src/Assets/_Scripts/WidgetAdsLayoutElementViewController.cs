/*
 * Controller for one rewarded-ad widget in a layout. SetRewardAdsData stores the widget's row and
 * sets the view's graphic. A click makes that row the shared current reward row, records the coin
 * or life widget as the ad source, and opens the watch-ads window. While enabled it listens for
 * the incent-ads shown signal, and it destroys its own game object once its row is current and the
 * ads system no longer allows showing it.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(WidgetAdsLayoutElementView))]
public class WidgetAdsLayoutElementViewController : MonoBehaviour
{
    [Inject]
    private IncentAdsShowSignal incentAdsShowSignal;

    [Inject]
    private BookKeepingAdsData bookKeepingAdsData;

    [Inject]
    private UIEvent uiEvent;

    [Inject]
    private AdsMainMenuSystem adsMainMenuSystem;

    private WidgetAdsLayoutElementView _widgetAdsLayoutElementView;
    /// <summary>
    /// This must be set through SetRewardAdsData before a click, because the click handler reads
    /// its rewardType.
    /// </summary>
    private RewardedAdsRow rewardAdsData;

    private void Awake()
    {
        _widgetAdsLayoutElementView = GetComponent<WidgetAdsLayoutElementView>();
    }

    private void OnEnable()
    {
        _widgetAdsLayoutElementView.OnWidgetButtonClicked += HandleOnWidgetButtonClicked;
        incentAdsShowSignal.Listen(HandleIncentAdsShown);
    }

    private void OnDisable()
    {
        _widgetAdsLayoutElementView.OnWidgetButtonClicked -= HandleOnWidgetButtonClicked;
        incentAdsShowSignal.Unlisten(HandleIncentAdsShown);
    }

    private void HandleOnWidgetButtonClicked()
    {
        // Storing this same row is what lets HandleIncentAdsShown recognise the widget that
        // launched the current ad.
        bookKeepingAdsData.incentAds_currentRewardData.Value = rewardAdsData;

        if (rewardAdsData.rewardType == IAPPrizeType.COIN)
        {
            // Any other prize type leaves the previously recorded source in place.
            bookKeepingAdsData.incentAds_source = AnalyticsConst.IncentAdsSource.COIN_WIDGET;
        }
        else if (rewardAdsData.rewardType == IAPPrizeType.LIFE)
        {
            bookKeepingAdsData.incentAds_source = AnalyticsConst.IncentAdsSource.LIFE_WIDGET;
        }

        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.WatchAds);
    }

    private void HandleIncentAdsShown(int rewardAmount)
    {
        // Only the widget whose row is current reacts to the signal; the reward amount is not
        // used.
        if (bookKeepingAdsData.incentAds_currentRewardData.Value == rewardAdsData &&
            !adsMainMenuSystem.CheckValidShowAds(rewardAdsData))
        {
            OnFinishedAds();
        }
    }

    public void SetRewardAdsData(RewardedAdsRow rewardAdsData)
    {
        this.rewardAdsData = rewardAdsData;
        _widgetAdsLayoutElementView.SetRewardType(rewardAdsData.rewardType);
    }

    private void OnFinishedAds()
    {
        Destroy(gameObject);
    }
}
