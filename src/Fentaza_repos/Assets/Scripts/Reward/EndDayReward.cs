/*
 * Serializable reward data: lists of typed reward amounts, looked up per area and day with a
 * fallback to default rewards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    public class EndDayRewardData
    {
        public int areaIndex;
        public int dayIndex;
        public List<GenericReward> Rewards;
    }

    [System.Serializable]
    public class EndDayRewardDataContainer
    {
        public List<GenericReward> defaultRewards;
        public List<EndDayRewardData> endDayRewardDataList;

        /// <summary>
        /// Returns the first entry matching both area and day; otherwise it returns defaultRewards.
        /// For example, area 2 day 3 with no entry gives the defaults. The stored list reference
        /// itself is returned, so changes to it affect the container.
        /// </summary>
        public List<GenericReward> GetEndDayReward(int area, int day)
        {
            EndDayRewardData data = endDayRewardDataList.Find(x => x.areaIndex == area && x.dayIndex == day);
            if (data != null)
                return data.Rewards;
            return defaultRewards;
        }
    }

    [System.Serializable]
    public class GenericReward : IRewardData
    {
        /// <summary>
        /// Private fields are serialized by Unity and exposed through the read-write properties
        /// below.
        /// </summary>
        [SerializeField]
        private IAPPrizeType rewardType;

        [SerializeField]
        private int amount;

        public GenericReward() {}
        public GenericReward (IAPPrizeType rewardType, int amount)
        {
            this.rewardType = rewardType;
            this.amount = amount;
        }

        public IAPPrizeType RewardType                  { get => rewardType; set => rewardType = value; }
        public int          Amount                      { get => amount; set => amount = value; }
    }
}
