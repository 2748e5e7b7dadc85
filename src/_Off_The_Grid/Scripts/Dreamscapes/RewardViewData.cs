using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Builds lists of reward view data from several sources, with sprites looked up in an
    /// inspector-edited dictionary from prize type to sprite. The sources are a prize type with an
    /// amount, reward data lists, boosters, IAP prizes and reward models. A prize type missing from
    /// the dictionary gives a null sprite instead of failing. ConvertBoosterType maps booster kinds
    /// to prize types for the booster path.
    /// </summary>
    [System.Serializable]
    public class RewardSpriteData
    {
        [System.Serializable]
        public class PrizeSpriteDict : AdvancedInspector.UDictionary<IAPPrizeType, Sprite>
        {

        }

        [Inspect]
        public PrizeSpriteDict prizeSpriteDict;

        /// <summary>
        /// Always returns a list with exactly one entry, for callers that expect a list.
        /// </summary>
        public List<IRewardViewData> GetRewardViewData(IAPPrizeType iapPrizeType, int amount)
        {
            List<IRewardViewData> rwds = new List<IRewardViewData>();

            {
                Sprite td = null;
                // TryGetValue leaves td null when the prize type has no sprite entry.
                prizeSpriteDict.TryGetValue(iapPrizeType, out td);
                rwds.Add(new RewardViewData(td, amount, iapPrizeType));
            }

            return rwds;
        }

        public List<IRewardViewData> ConvertRewardsToRewardViewDatas(List<IRewardData> rewardDatas)
        {
            List<IRewardViewData> rewardViewData = new List<IRewardViewData>();
            // An empty input gives an empty list, and a null input throws.
            for (int i = 0; i < rewardDatas.Count; i++)
            {
                IRewardData rwd = rewardDatas[i];
                Sprite td = null;
                prizeSpriteDict.TryGetValue(rwd.RewardType, out td);
                rewardViewData.Add(new RewardViewData(td, rwd.Amount, rwd.RewardType));
            }

            return rewardViewData;
        }

        public List<IRewardViewData> ConvertBoosterToRewardViewData(BoosterData boosterData, int amount)
        {
            List<IRewardViewData> rwdViewData = new List<IRewardViewData>();

            // Get IAPPrizeType equivalent from booster type
            IAPPrizeType iapPrizeType = ConvertBoosterType(boosterData.boosterType);
            // A booster uses its own boosterIcon, not the sprite dictionary; only the prize type
            // comes from the mapping.
            rwdViewData.Add(new RewardViewData(boosterData.boosterIcon, amount, iapPrizeType));

            return rwdViewData;
        }

        public List<IRewardViewData> ConvertIAPPrizeToRewardViewData(IAPPrize[] iapPrize, IAPPrizeGetter iapPrizeGetter)
        {
            List<IRewardViewData> rwds = new List<IRewardViewData>();

            Sprite td = null;
            for (int i = 0; i < iapPrize.Length; i++)
            {
                prizeSpriteDict.TryGetValue(iapPrize[i].iapPrizeType, out td);
                // The amount comes from iapPrizeGetter rather than from the prize itself.
                rwds.Add(new RewardViewData(td, iapPrizeGetter.GetAmount(iapPrize[i]), iapPrize[i].iapPrizeType));
                td = null;
            }

            return rwds;
        }

        public List<IRewardViewData> ConvertRewardDataToRewardViewData(RewardModel[] rewardModel)
        {
            List<IRewardViewData> rwds = new List<IRewardViewData>();

            Sprite td = null;
            for (int i = 0; i < rewardModel.Length; i++)
            {
                // Sprites are matched by each model's RewardType, and the amount is copied
                // unchanged.
                prizeSpriteDict.TryGetValue(rewardModel[i].RewardType, out td);
                rwds.Add(new RewardViewData(td, rewardModel[i].Amount, rewardModel[i].RewardType));
                td = null;
            }

            return rwds;
        }

        public IAPPrizeType ConvertBoosterType(BoosterType boosterType)
        {
            // Any BoosterType not listed in the switch maps to COIN.
            IAPPrizeType iapPrizeType = IAPPrizeType.COIN;

            switch (boosterType)
            {
                case BoosterType.DOUBLE_FLYING:
                    {
                        iapPrizeType = IAPPrizeType.BOOSTER_DOUBLE_FLYING;
                    } break;

                case BoosterType.RAINBOW:
                    {
                        iapPrizeType = IAPPrizeType.BOOSTER_RAINBOW;
                    } break;

                case BoosterType.SHOVEL:
                    {
                        iapPrizeType = IAPPrizeType.BOOSTER_SHOVEL;
                    } break;

                case BoosterType.SHOVEL_STRIPE:
                    {
                        iapPrizeType = IAPPrizeType.BOOSTER_SHOVEL_STRIPE;
                    } break;

                case BoosterType.SHOVEL_AREA:
                    {
                        iapPrizeType = IAPPrizeType.BOOSTER_SHOVEL_AREA;
                    } break;

                case BoosterType.STRIPE_AREA:
                    {
                        iapPrizeType = IAPPrizeType.BOOSTER_STRIPE_AREA;
                    } break;
            }

            return iapPrizeType;
        }
    }
}
