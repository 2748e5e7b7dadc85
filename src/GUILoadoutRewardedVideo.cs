/*
 * Decides whether a rewarded-video booster offer can be shown in the loadout. It also opens the
 * watch-ads UI state when the booster rewarded-ads signal fires while this component is enabled.
 * An offer is available only when a rewarded ad is ready, no loadout ad bonus is already in use,
 * and the player's level meets the configured minimum. On top of that, either enough time must
 * have passed since the last loadout ad or the lose streak must be long enough.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.GlobalSignal;

public class GUILoadoutRewardedVideo : MonoBehaviour
{
    [Inject]
    private UIEvent _uiEvent;

    [Inject]
    private AdsService adsService;

    [Inject]
    private GameConfigGetter gameConfigGetter;

    [Inject]
    private BookKeepingPlayerData bookKeepingPlayerData;

    [Inject]
    private PlayerStateData playerStateData;

    [Inject]
    private PlayerLevelProgressSystem playerLevelProgressSystem;

    [Inject]
    private BoosterRewardedAdsSelectedSignal rvSelectedSignal;

    private bool hasPassedTimeInterval
    {
        get
        {
            // The seconds elapsed since the last loadout ad must strictly exceed the configured
            // interval. With an interval of 3600 and the last ad at 1000, this becomes true once
            // now passes 4600.
            return DateTimeUtility.GetUnixTimestampNow() - (double)playerStateData.lastLoadoutAds.Value > (int)gameConfigGetter.GameConfig_LoadoutRewardedAds_GetOfferIntervalInSeconds().Value;
        }
    }

    private bool hasPassedLoseInterval
    {
        get
        {
            // The comparison is inclusive: a configured count of 3 is met on the third consecutive
            // loss.
            return (int)playerStateData.playerLoseStreakCount.Value >= (int)gameConfigGetter.GameConfig_LoadoutRewardedAds_GetOfferIntervalInLoseCount().Value;
        }
    }

    public bool isAvailable
    {
        get
        {
            if (!adsService.isRewardedAdsReady())
            {
                return false;
            }

            //void there's alreayd a rewarded-ads bonus in use
            if ((bool)bookKeepingPlayerData.isUsingLoadoutAdsBonus.Value)
            {
                return false;
            }

            //void before a certain player rank
            if (playerLevelProgressSystem.GetLevelValue() < (int)gameConfigGetter.GameConfig_LoadoutRewardedAds_GetMinimumLevelRequirement().Value)
            {
                return false;
            }

            //void when not passed conditions
            if (!hasPassedTimeInterval && !hasPassedLoseInterval)
            {
                return false;
            }

            return true;
        }
    }

    private void OnEnable()
    {
        rvSelectedSignal.Listen(PlayRewardedAds);
    }

    private void OnDisable()
    {
        rvSelectedSignal.Unlisten(PlayRewardedAds);
    }

    private void PlayRewardedAds()
    {
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.WatchAds_Booster);
    }
}
