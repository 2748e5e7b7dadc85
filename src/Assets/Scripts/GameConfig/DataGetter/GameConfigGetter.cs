/*
 * Serves game tuning values to the rest of the game. Economy, ads, play-on, IAP and reward values
 * come from an injected GameEconomyConfig, and analytics settings come from an injected
 * GameAnalyticsConfig. Most numeric getters read one config field on each call and return it in a
 * new MultipliedObscuredInt built with 1 as its first argument, so nothing is cached. A few
 * getters do more: a random sugar-rush coin roll, a coin lookup per explosive type, a play-on
 * reward chosen by lose count or ad use, and a rewarded-ads lookup by ID that falls back to a
 * default row.
 */
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class GameConfigGetter
{
    #region Fields

    /// <summary>
    /// Zenject fills these fields when the container builds or injects this object. Nearly every
    /// getter dereferences gameEconomyConfig or gameAnalyticsConfig, so calling one before
    /// injection throws NullReferenceException.
    /// </summary>
    [Inject] MultiplierSystem multiplierSystem;
    [Inject] GameEconomyConfig gameEconomyConfig;
    [Inject] GameAnalyticsConfig gameAnalyticsConfig;

    #endregion

    #region Public - Ads

    /// <summary>
    /// Reads the interval on each call and wraps it with 1 as the first constructor argument, the
    /// pattern most getters below follow. Each call builds a fresh wrapper, so callers never share
    /// one instance.
    /// </summary>
    public MultipliedObscuredInt GameConfig_Ads_GetInterstitialAdsInterval()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.AdsCurrencyConstant.interstitialAdsInterval);
    }

    #endregion

    #region Public - Analytics

    /// <summary>
    /// The analytics getters return plain values straight from analyticsRow, with no
    /// MultipliedObscuredInt wrapper.
    /// </summary>
    public int GameConfig_Analytics_GetAnalyticsVersion()
    {
        return gameAnalyticsConfig.analyticsRow.analyticsVersion;
    }

    public float GameConfig_Analytics_GetPlayerIdleThreshold()
    {
        return gameAnalyticsConfig.analyticsRow.playerIdleThreshold;
    }

    /// <summary>
    /// True only when the given level is in levelFinishTriggerList; a level missing from the list,
    /// or an empty list, gives false.
    /// </summary>
    public bool GameConfig_Analytics_CurrentLevelTriggerFinishLevel(int level)
    {
        return gameAnalyticsConfig.analyticsRow.levelFinishTriggerList.Contains(level);
    }

    #endregion

    #region Public - Booster

    public MultipliedObscuredInt GameConfig_Booster_GetShovelCoinCost()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.BoosterCurrencyConstant.shovelCoinCost);
    }
    public MultipliedObscuredInt GameConfig_Booster_GetShovelStripeCoinCost()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.BoosterCurrencyConstant.shovelStripeCoinCost);
    }
    public MultipliedObscuredInt GameConfig_Booster_GetShovelAreaCoinCost()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.BoosterCurrencyConstant.shovelAreaCoinCost);
    }

    /// <summary>
    /// Unlike the getters around it, this returns an amount per purchase, not a coin cost.
    /// </summary>
    public MultipliedObscuredInt GameConfig_Booster_GetBoosterAmountPurchase()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.BoosterCurrencyConstant.boosterAmountPerPurchase);
    }

    public MultipliedObscuredInt GameConfig_Booster_GetBooster1CoinCost()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.BoosterCurrencyConstant.booster1CoinCost);
    }

    public MultipliedObscuredInt GameConfig_Booster_GetBooster2CoinCost()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.BoosterCurrencyConstant.booster2CoinCost);
    }

    public MultipliedObscuredInt GameConfig_Booster_GetBooster3CoinCost()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.BoosterCurrencyConstant.booster3CoinCost);
    }

    #endregion

    #region Public - Gameplay

    public MultipliedObscuredInt GameConfig_Gameplay_GetBaseCoinPerNormalLevel()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.GamePlayCurrencyConstant.baseCoinPerNormalLevel);
    }

    public MultipliedObscuredInt GameConfig_Gameplay_GetBaseCoinPerHardLevel()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.GamePlayCurrencyConstant.baseCoinPerHardLevel);
    }

    public MultipliedObscuredInt GameConfig_Gameplay_GetSugarRushCoinPerBombMin()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.GamePlayCurrencyConstant.sugarRushCoinPerBombMin);
    }

    public MultipliedObscuredInt GameConfig_Gameplay_GetSugarRushCoinPerBombMax()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.GamePlayCurrencyConstant.sugarRushCoinPerBombMax);
    }

    /// <summary>
    /// Rolls a fresh value on each call from Unity's shared Random state, and both configured
    /// bounds can be returned.
    /// </summary>
    public MultipliedObscuredInt GameConfig_Gameplay_GetSugarRushCoinPerBomb()
    {
        int min = GameConfig_Gameplay_GetSugarRushCoinPerBombMin().Value;
        int max = GameConfig_Gameplay_GetSugarRushCoinPerBombMax().Value;
        // Unity's integer Random.Range excludes its upper bound, so passing max + 1 lets max
        // itself come up: with min 2 and max 5 the result is 2, 3, 4 or 5.
        return new MultipliedObscuredInt(1, Random.Range(min, max + 1));
    }

    /// <summary>
    /// Looks up a fixed, non-random coin value for one explosive type. Find returns the first entry
    /// whose explosiveType matches, so any later duplicates are ignored. When no entry matches, the
    /// result is 1.
    /// </summary>
    public MultipliedObscuredInt GameConfig_Gameplay_GetSugarRushCoinPerBomb(ExplosiveType expType)
    {
        int maxCoin = 1;
        BonusBombCoinData data = gameEconomyConfig.GamePlayCurrencyConstant.sugarRushCoinData.Find(x => x.explosiveType == expType);
        if (data != null)
        {
            maxCoin = data.coin;
        }
        return new MultipliedObscuredInt(1, maxCoin);
    }

    public MultipliedObscuredInt GameConfig_Gameplay_GetAddTurnPerContinue()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.GamePlayCurrencyConstant.addTurnPerContinue);
    }

    public MultipliedObscuredInt GameConfig_Gameplay_GetStarPerNormalLevel()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.GamePlayCurrencyConstant.starPerNormalLevel);
    }

    public MultipliedObscuredInt GameConfig_Gameplay_GetStarPerHardLevel()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.GamePlayCurrencyConstant.starPerHardLevel);
    }

    public MultipliedObscuredInt GameConfig_Gameplay_GetMaxPlayableLevelLimit()
    {
        return new MultipliedObscuredInt(1,
           gameEconomyConfig.GamePlayCurrencyConstant.maxPlayableLevelLimit);
    }

    #endregion

    #region Public - IAP

    /// <summary>
    /// The IAP getters return the config's own List instances, not copies. Adding or removing IDs
    /// through a result changes the config for every later caller.
    /// </summary>
    public List<string> GameConfig_IAP_GetNormalViewStandardIds()
    {
        return gameEconomyConfig.iapConstant.normalViewStandardIds;
    }

    public List<string> GameConfig_IAP_GetNormalViewBundleIds()
    {
        return gameEconomyConfig.iapConstant.normalViewBundleIds;
    }

    public List<string> GameConfig_IAP_GetMoreViewStandardIds()
    {
        return gameEconomyConfig.iapConstant.moreViewStandardIds;
    }

    public List<string> GameConfig_IAP_GetMoreViewBundleIds()
    {
        return gameEconomyConfig.iapConstant.moreViewBundleIds;
    }

    #endregion

    #region Public - Misc
    
    /// <summary>
    /// Each Misc getter wraps one field of MiscCurrencyConstant in the same way as above. Where a
    /// getter's name and the field it reads differ, the field is noted.
    /// </summary>
    public MultipliedObscuredInt GameConfig_Misc_GetLifeRefreshSeconds()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.lifeRefreshSeconds);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetLifeMaximum()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.lifeMaximum);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetCoinForReplenishLife()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.coinForReplenishLife);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetCoinPerQuestWaitSecond()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.coinPerQuestWaitSeconds);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetCoinChangeDecor()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.coinChangeDecor);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetCoinConnectFB()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.coinConnectFB);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetInitialCoin()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.initialCoin);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetRateUsStartLevel()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.rateUsStartLevel);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetRateUsRepeatLevel()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.rateUsRepeatLevel);
    }

    /// <summary>
    /// Reads announcementRewardLevel, not announcementUILevel; the next getter reads
    /// announcementUILevel.
    /// </summary>
    public MultipliedObscuredInt GameConfig_Misc_GetAnnouncementRewardUILevel()
    {
        return new MultipliedObscuredInt(1,
        gameEconomyConfig.MiscCurrencyConstant.announcementRewardLevel);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetAnnouncementUILevel()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.announcementUILevel);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetRemoteIAPUILevel()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.remoteIAPUILevel);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetForcedAdsUILevel()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.forcedAdsUILevel);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetWinStreakLiveOpsLevel()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.winStreakLiveOpsLevel);
    }

    /// <summary>
    /// Reads periodicChallengeLevel.
    /// </summary>
    public MultipliedObscuredInt GameConfig_Misc_GetPeriodicChallengeUILevel()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.periodicChallengeLevel);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetTimeOutOperationDuration()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.MiscCurrencyConstant.timeOutOperationDuration);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetWinLevelGownLiveOpsLevel()
    {
        return new MultipliedObscuredInt(1,
            gameEconomyConfig.MiscCurrencyConstant.winLevelGownLiveOpsLevel);
    }

    /// <summary>
    /// Reads dailyRewardUILevel.
    /// </summary>
    public MultipliedObscuredInt GameConfig_Misc_GetDailyRewardLevel()
    {
        return new MultipliedObscuredInt(1,
        gameEconomyConfig.MiscCurrencyConstant.dailyRewardUILevel);
    }

    public MultipliedObscuredInt GameConfig_Misc_GetDailyDealLevel()
    {
        return new MultipliedObscuredInt(1,
        gameEconomyConfig.MiscCurrencyConstant.dailyDealLevel);
    }

    #endregion

    #region Public - PlayOn

    public bool GameConfig_PlayOn_IsPlayOnUnlimited()
    {
        return gameEconomyConfig.playOnConfigData.isPlayOnUnlimited;
    }

    /// <summary>
    /// Picks the play-on reward. When play-on ads are enabled and useAds is true, it returns the
    /// single ads reward and ignores loseCount. Otherwise loseCount is treated as 1-based and
    /// indexes playOnRewardDataList, and counts past the end reuse the last entry. The object
    /// returned is the config's own instance, not a copy.
    /// </summary>
    public PlayOnRewardData GameConfig_PlayOn_GetPlayOnRewardData(int loseCount, bool useAds)
    {
        // When ads are disabled, useAds has no effect and the lose-count list is used.
        if (GameConfig_PlayOn_IsPlayOnAdsEnabled())
        {
            if (useAds)
            {
                return GameConfig_PlayOn_GetPlayOnRewardAdsData();
            }
        }
        int dataCount = gameEconomyConfig.playOnConfigData.playOnRewardDataList.Count;
        if (dataCount > 0)
        {
            // loseCount must be at least 1. A count of 1 gives index 0, while 0 or a negative
            // count gives a negative index, which the List indexer rejects with
            // ArgumentOutOfRangeException.
            int actualLoseCount = loseCount - 1;
            // Clamps to the last entry: with three entries, loseCount 5 gives index 4, which
            // becomes 2.
            if (actualLoseCount >= dataCount)
            {
                actualLoseCount = dataCount - 1;
            }
            return gameEconomyConfig.playOnConfigData.playOnRewardDataList[actualLoseCount];
        }
        // Reached only when the list is empty and the ads branch was not taken, so callers must
        // handle null.
        return null;
    }

    #endregion

    #region Public - RewardedAds
    /// <summary>
    /// Reads the same goalRequirementForPlayOnAds field as
    /// GameConfig_PlayOnRewardedAds_GetGoalRequirementForPlayOnAds, but returns it as a plain float
    /// instead of a MultipliedObscuredFloat.
    /// </summary>
    public float GameConfig_PlayOn_GetGoalRequirementForPlayOnAds()
    {
        return gameEconomyConfig.RewardAdsPlayOnConstant.goalRequirementForPlayOnAds;
    }

    /// <summary>
    /// This flag gates the ads branch of GameConfig_PlayOn_GetPlayOnRewardData.
    /// </summary>
    public bool GameConfig_PlayOn_IsPlayOnAdsEnabled()
    {
        return gameEconomyConfig.RewardAdsPlayOnConstant.isPlayOnAdsEnabled;
    }

    /// <summary>
    /// Returns the config's own instance, so any change made to it alters the reward for later
    /// calls.
    /// </summary>
    public PlayOnRewardData GameConfig_PlayOn_GetPlayOnRewardAdsData()
    {
        return gameEconomyConfig.RewardAdsPlayOnConstant.adsPlayOnRewardData;
    }

    /// <summary>
    /// The Loadout getters read RewardAdsLoadoutConstant, and the PlayOnRewardedAds getters read
    /// RewardAdsPlayOnConstant. Both have an offerIntervalInSeconds, so the method prefix decides
    /// which one is read.
    /// </summary>
    public MultipliedObscuredInt GameConfig_LoadoutRewardedAds_GetMoveAddedAmount()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.RewardAdsLoadoutConstant.moveAddedAmount);
    }

    public MultipliedObscuredInt GameConfig_LoadoutRewardedAds_GetOfferIntervalInSeconds()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.RewardAdsLoadoutConstant.offerIntervalInSeconds);
    }

    public MultipliedObscuredInt GameConfig_LoadoutRewardedAds_GetOfferIntervalInLoseCount()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.RewardAdsLoadoutConstant.offerIntervalInLoseCount);
    }

    public MultipliedObscuredInt GameConfig_LoadoutRewardedAds_GetMinimumLevelRequirement()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.RewardAdsLoadoutConstant.minimumLevelRequirement);
    }

    public MultipliedObscuredInt GameConfig_PlayOnRewardedAds_GetOfferIntervalInSeconds()
    {
        return new MultipliedObscuredInt(1,
         gameEconomyConfig.RewardAdsPlayOnConstant.offerIntervalInSeconds);
    }

    public MultipliedObscuredFloat GameConfig_PlayOnRewardedAds_GetGoalRequirementForPlayOnAds()
    {
        return new MultipliedObscuredFloat(1,
         gameEconomyConfig.RewardAdsPlayOnConstant.goalRequirementForPlayOnAds);
    }

    #endregion

    #region Public - RewardVideoAds
    /// <summary>
    /// Finds the first row whose ID equals rewardedAdsId. An unknown ID does not give null: the
    /// method logs an error and returns a new default RewardedAdsRow, so its values are whatever
    /// that type's constructor sets. Every miss creates a new row and logs again.
    /// </summary>
    public RewardedAdsRow GameConfig_RewardedAds_GetRewardAdsData(string rewardedAdsId)
    {
        RewardedAdsRow rewardedAds = gameEconomyConfig.RewardedAdsCurrencyConstant.Find(x => x.ID.Equals(rewardedAdsId));

        if(rewardedAds == null)
        {
            rewardedAds = new RewardedAdsRow();
            Debug.LogError("[SOLLERIO:Rewarded Ads] Rewarded Ads ID Not Found");
        }

        return rewardedAds;
    }

    /// <summary>
    /// The string overloads resolve the ID through GameConfig_RewardedAds_GetRewardAdsData, so an
    /// unknown ID yields the default row's value and a logged error. Each call scans the list
    /// again. To read several values for one ID, fetch the row once and use the RewardedAdsRow
    /// overloads.
    /// </summary>
    public MultipliedObscuredInt GameConfig_RewardedAds_GetRewardMin(string rewardedAdsId)
    {
        RewardedAdsRow rewardedAds = GameConfig_RewardedAds_GetRewardAdsData(rewardedAdsId);

        if (rewardedAds != null)
        {
            return new MultipliedObscuredInt(1, rewardedAds.rewardMin);
        }
        return new MultipliedObscuredInt(1, 0);
    }
    /// <summary>
    /// Reads straight from the given row with no lookup or logging; a null row throws
    /// NullReferenceException.
    /// </summary>
    public MultipliedObscuredInt GameConfig_RewardedAds_GetRewardMin(RewardedAdsRow rewardedAds)
    {
        return new MultipliedObscuredInt(1, rewardedAds.rewardMin);
    }

    public MultipliedObscuredInt GameConfig_RewardedAds_GetRewardMax(string rewardedAdsId)
    {
        RewardedAdsRow rewardedAds = GameConfig_RewardedAds_GetRewardAdsData(rewardedAdsId);

        if (rewardedAds != null)
        {
            return new MultipliedObscuredInt(1, rewardedAds.rewardMax);
        }
        return new MultipliedObscuredInt(1, 0);
    }
    public MultipliedObscuredInt GameConfig_RewardedAds_GetRewardMax(RewardedAdsRow rewardedAds)
    {
        return new MultipliedObscuredInt(1, rewardedAds.rewardMax);
    }

    /// <summary>
    /// Uses the same lookup-then-read pattern as the reward min and max getters, here for cooldown.
    /// The getters that follow do the same for unlockedAtLevel and maxWatch.
    /// </summary>
    public MultipliedObscuredInt GameConfig_RewardedAds_GetCooldown(string rewardedAdsId)
    {
        RewardedAdsRow rewardedAds = GameConfig_RewardedAds_GetRewardAdsData(rewardedAdsId);

        if (rewardedAds != null)
        {
            return new MultipliedObscuredInt(1, rewardedAds.cooldown);
        }
        return new MultipliedObscuredInt(1, 0);
    }
    public MultipliedObscuredInt GameConfig_RewardedAds_GetCooldown(RewardedAdsRow rewardedAds)
    {
        return new MultipliedObscuredInt(1, rewardedAds.cooldown);
    }

    public MultipliedObscuredInt GameConfig_RewardedAds_GetUnlockedAtLevel(string rewardedAdsId)
    {
        RewardedAdsRow rewardedAds = GameConfig_RewardedAds_GetRewardAdsData(rewardedAdsId);

        if (rewardedAds != null)
        {
            return new MultipliedObscuredInt(1, rewardedAds.unlockedAtLevel);
        }
        return new MultipliedObscuredInt(1, 0);
    }
    public MultipliedObscuredInt GameConfig_RewardedAds_GetUnlockedAtLevel(RewardedAdsRow rewardedAds)
    {
        return new MultipliedObscuredInt(1, rewardedAds.unlockedAtLevel);
    }

    public MultipliedObscuredInt GameConfig_RewardedAds_GetMaxWatch(string rewardedAdsId)
    {
        RewardedAdsRow rewardedAds = GameConfig_RewardedAds_GetRewardAdsData(rewardedAdsId);

        if (rewardedAds != null)
        {
            return new MultipliedObscuredInt(1, rewardedAds.maxWatch);
        }
        return new MultipliedObscuredInt(1, 0);
    }
    public MultipliedObscuredInt GameConfig_RewardedAds_GetMaxWatch(RewardedAdsRow rewardedAds)
    {
        return new MultipliedObscuredInt(1, rewardedAds.maxWatch);
    }
    #endregion

    #region Social Rewards 

    /// <summary>
    /// Returns the config's own list, so changes made through it affect later callers.
    /// </summary>
    public List<GenericReward> GameConfig_Rewards_GetFirstFacebookLinkRewards()
    {
        return gameEconomyConfig.RewardsConstant.firstFacebookLinkRewardList;
    }

    #endregion
}
