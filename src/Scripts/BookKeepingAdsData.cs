// Rewarded-video state: which reward offer is open, how many watches are left, and granting its coins or lives.
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingAdsData
    {
        [Inject] private GameConfigGetter gameConfigGetter;
        [Inject] private PlayerStateDataMutator playerStateDataMutator;
        [Inject] private GlobalSignal.IncentAdsShowSignal incentAdsShowSignal;
        [Inject] private LifeSystem lifeSystem;

        public ReactiveProperty<RewardedAdsRow> incentAds_currentRewardData = new ReactiveProperty<RewardedAdsRow>();
        public AnalyticsConst.IncentAdsSource incentAds_source;
        public int incentAds_coinGet;

        // Watches left for the offer that is open.
        public int currentRewardWatchCount
        {
            get
            {
                RewardedAdsRow row = incentAds_currentRewardData.Value;
                return row == null ? 0 : playerStateDataMutator.GetWatchRewardAdsTryCount((string)row.ID);
            }
        }

        // The coins one coin video gives: a roll between the configured minimum and maximum.
        public int GetAdsCoinReward()
        {
            return RollReward(RewardedAdsRow.REWARD_ADS_ID_COINS);
        }

        public void WatchCoinRewardAds(out int rewardAmount)
        {
            rewardAmount = GetAdsCoinReward();
            playerStateDataMutator.AddCoin(rewardAmount, AnalyticsConst.CoinSource.INCENTIVE_VIDEO);
            ConsumeWatch(RewardedAdsRow.REWARD_ADS_ID_COINS);
            incentAdsShowSignal.Fire(rewardAmount);
        }

        public void WatchLifeRewardAds(out int rewardAmount)
        {
            rewardAmount = RollReward(RewardedAdsRow.REWARD_ADS_ID_LIVES);
            playerStateDataMutator.AddLife(rewardAmount);
            ConsumeWatch(RewardedAdsRow.REWARD_ADS_ID_LIVES);
            incentAdsShowSignal.Fire(rewardAmount);
        }

        // Closing an offer whose watches are used up notes when; the watches come back one by one over its cooldown (the
        // watch-count model that AdsLifeSystem registers).
        public void EndWatchRewardedAds(string rewardAdsId)
        {
            if (string.IsNullOrEmpty(rewardAdsId)) return;
            if (playerStateDataMutator.GetWatchRewardAdsTryCount(rewardAdsId) <= 0)
                playerStateDataMutator.SetValidWatchAdsTimeToNow(rewardAdsId);
            incentAds_currentRewardData.Value = null;
        }

        private int RollReward(string rewardAdsId)
        {
            int min = (int)gameConfigGetter.GameConfig_RewardedAds_GetRewardMin(rewardAdsId).Value;
            int max = (int)gameConfigGetter.GameConfig_RewardedAds_GetRewardMax(rewardAdsId).Value;
            if (max < min) max = min;
            return Random.Range(min, max + 1);
        }

        private void ConsumeWatch(string rewardAdsId)
        {
            lifeSystem.DecreaseLife(rewardAdsId);
        }
    }
}
