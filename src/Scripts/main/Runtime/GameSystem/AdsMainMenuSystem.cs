/*
 * Shows rewarded ads from the main menu and decides whether a given rewarded ad may be offered.
 * ShowRewardedAds maps each ad result to a two-flag callback. CheckValidShowAds combines ad
 * readiness, the player's watch allowance and the level unlock, and adds life limits for life
 * rewards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Zenject;
using UniRx;

public class AdsMainMenuSystem : BaseSystem, IInitializable
{
    [Inject]
    private Fentaza.Dreamscapes.AdsService _adsService = null;
    [Inject]
	private GameConfigGetter gameConfigGetter = null;

    [Inject]
    private Fentaza.Dreamscapes.PlayerLevelProgressSystem playerLevelProgressSystem = null;
	[Inject]
	private Fentaza.Dreamscapes.PlayerStateDataMutator playerStateDataMutator = null;
	[Inject]
	private Fentaza.Dreamscapes.BookKeepingPlayerData bookKeepingPlayerData = null;
	[Inject]
	private Fentaza.Dreamscapes.BookKeepingAdsData bookKeepingAdsData = null;

    protected override void ExecuteSystem() { }

    public void Initialize()
    {
    }

    public void ReEnableRewardWidgetAds()
    {
        playerStateDataMutator.SetValidWatchAdsObject(null);
    }

    int coinReward;
    public void ShowRewardedAds(Action<bool, bool> adsFinishCallback)
    {
        coinReward = bookKeepingAdsData.GetAdsCoinReward();

        _adsService.ShowRewardedAds().Subscribe(
            adsResult =>
            {
                // The callback flags are (finished, skipped): FINISHED gives (true, false),
                // SKIPPED gives (false, true) and FAILED gives (false, false). Any other result
                // invokes nothing.
                switch (adsResult.AdsShowResult)
                {
                    case Fentaza.Dreamscapes.AdsShowResult.FINISHED:
                        adsFinishCallback.Invoke(true, false);
                        break;
                    case Fentaza.Dreamscapes.AdsShowResult.SKIPPED:
                        adsFinishCallback.Invoke(false, true);
                        break;
                    case Fentaza.Dreamscapes.AdsShowResult.FAILED:
                        adsFinishCallback.Invoke(false, false);
                        break;
                    default:
                        break;
                }
            },
            (ex) =>
            {
                // An error is logged and reported as (false, false), the same as a failed show.
                Debug.LogError("[SOLLERIO:Ads] Error : " + ex.Message);
                adsFinishCallback.Invoke(false, false);
            });
    }

    public bool CheckValidShowAds(string rewardAdsId)
    {
        var data = gameConfigGetter.GameConfig_RewardedAds_GetRewardAdsData(rewardAdsId);
		// Looks up the config row for the ID and defers to the row overload.
		return CheckValidShowAds(data);
    }

    public bool CheckValidShowAds(RewardedAdsRow rewardAdsData)
    {
        // All three must hold. For example, with an unlock level of 10, a player at level 9 gets
        // false even when an ad is ready.
        bool canWatchRewardAds = _adsService.isRewardedAdsReady()
                && playerStateDataMutator.IsValidToWatchRewardAds(rewardAdsData.ID)
			    && playerLevelProgressSystem.GetLevelValue() >= (int)gameConfigGetter.GameConfig_RewardedAds_GetUnlockedAtLevel(rewardAdsData).Value;
        
		// Life rewards are also refused while the player's lives are at maximum or unlimited.
		if ( rewardAdsData.rewardType == Fentaza.Dreamscapes.IAPPrizeType.LIFE
            || rewardAdsData.rewardType == Fentaza.Dreamscapes.IAPPrizeType.REPLENISH_LIFE )
        {
	        canWatchRewardAds = canWatchRewardAds
		        && !bookKeepingPlayerData.IsPlayerLifeMaximum
		        && !bookKeepingPlayerData.IsPlayerLifeUnlimited;
        }
        return canWatchRewardAds;
    }
}
