/*
 * Computes the granted amount of an IAP prize by scaling it with the multiplier for its target
 * key.
 */
using UnityEngine;
using Zenject;
using Fentaza;
using Fentaza.Dreamscapes;

public class IAPPrizeGetter : RewardAmountClaimer
{
    [Inject] MultiplierSystem multiplierSystem;

    /// <summary>
    /// The result is truncated toward zero: an amount of 5 with a multiplier of 1.3 gives 6.5,
    /// which becomes 6.
    /// </summary>
    public override int GetAmount(IRewardData rewardData)
    {
        var multiplier = multiplierSystem.GetMultiplier(GetTargetKey(rewardData.RewardType), false);
        return (int)(rewardData.Amount * (float)multiplier);
    }

    /// <summary>
    /// Only COIN maps to a specific key; every other prize type gets NONE.
    /// </summary>
    public MultiplierTargetKey GetTargetKey(IAPPrizeType iapPrizeType)
    {
        switch(iapPrizeType)
        {
            case IAPPrizeType.COIN: return MultiplierTargetKey.IAP_COIN;
            default: break;
        }
        return MultiplierTargetKey.NONE;
    }
}
