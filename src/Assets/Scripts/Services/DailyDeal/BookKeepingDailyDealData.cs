// Today's daily deals as last fetched, and whether the deal window was already shown this session.
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingDailyDealData
    {
        [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
        [Inject] private GameConfigGetter gameConfigGetter;

        public List<DailyDealData> dailyDeals = new List<DailyDealData>();
        public bool isUIShown;

        public bool IsLevelValidForDailyDeal
        {
            get { return playerLevelProgressSystem.GetLevelValue() >= (int)gameConfigGetter.GameConfig_Misc_GetDailyDealLevel().Value; }
        }

        // There are deals and none has expired.
        public bool IsDailyDealValid
        {
            get { return dailyDeals.Count > 0 && dailyDeals.All(d => d.expiryDate > DateTime.UtcNow); }
        }

        public bool IsAllDealPurchased
        {
            get { return dailyDeals.Count > 0 && dailyDeals.All(d => d.isPurchased); }
        }

        public void SetDailyDeals(List<DailyDealData> deals)
        {
            dailyDeals = deals ?? new List<DailyDealData>();
        }
    }
}
