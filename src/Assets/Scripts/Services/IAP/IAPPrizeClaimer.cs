/*
 * Grants IAP prizes through the shared reward system, tagging analytics first so each claim is
 * recorded as coming from IAP.
 */
using System.Linq;
using Fentaza.Dreamscapes;
using Zenject;

public class IAPPrizeClaimer
{
    [Inject] IAPPrizeGetter iapPrizeGetter;
    [Inject] RewardClaimerSystem rewardClaimer;
    [Inject] private BookKeepingAnalyticsData bookKeepingAnalyticsData;

    /// <summary>
    /// Each overload sets boosterFrom before claiming, so the claim sees the IAP source; the getter
    /// is passed to apply the coin multiplier.
    /// </summary>
    public void ClaimPrize(IAPPrizeData iapPrizeData)
    {
        bookKeepingAnalyticsData.boosterFrom = AnalyticsConst.BoosterFrom.IAP;
        rewardClaimer.ClaimRewardList(iapPrizeData.iapPrizes.ToList<IRewardData>(), iapPrizeGetter);
    }

    public void ClaimPrize(IAPPrize iapPrize)
    {
        bookKeepingAnalyticsData.boosterFrom = AnalyticsConst.BoosterFrom.IAP;
        rewardClaimer.ClaimReward(iapPrize, iapPrizeGetter);
    }
}
