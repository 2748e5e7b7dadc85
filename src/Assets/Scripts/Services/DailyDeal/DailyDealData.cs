// One daily deal offered to the player: its id, what it gives, when it expires and whether it was bought.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class DailyDealData
    {
        [Serializable]
        public class DealContent
        {
            public GenericReward[] dailyDealRewardList = new GenericReward[0];
        }

        public string id;
        public DealContent dealData = new DealContent();
        public bool isPurchased;
        public DateTime expiryDate;
    }
}
