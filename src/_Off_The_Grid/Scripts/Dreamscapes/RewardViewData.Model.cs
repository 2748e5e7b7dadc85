// A reward as shown on screen: its icon, amount and kind.
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public class RewardViewData : IRewardViewData
    {
        public Sprite Sprite { get; private set; }
        public int Amount { get; private set; }
        public IAPPrizeType RewardType { get; private set; }

        public RewardViewData(Sprite sprite, int amount, IAPPrizeType rewardType)
        {
            Sprite = sprite;
            Amount = amount;
            RewardType = rewardType;
        }
    }
}
