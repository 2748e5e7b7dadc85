using System.Collections.Generic;

namespace Fentaza.Dreamscapes
{
    /// <summary>The rewards given for completing a day, summed up for analytics.</summary>
    public class RewardDayData
    {
        public List<GenericReward> rewards;
        /// <summary>Coins given.</summary>
        public int coin;
        /// <summary>Amount of the other (non-coin) rewards given.</summary>
        public int clown;

        public RewardDayData(List<GenericReward> rewards)
        {
            this.rewards = rewards ?? new List<GenericReward>();
            for (int i = 0; i < this.rewards.Count; i++)
            {
                if (this.rewards[i].RewardType == IAPPrizeType.COIN)
                {
                    coin += this.rewards[i].Amount;
                }
                else
                {
                    clown += this.rewards[i].Amount;
                }
            }
        }
    }
}
