/*
 * Turns reward data into player state changes. It picks an amount through a passed or injected
 * amount claimer, then routes by prize type to coins, lives, boosters or unlimited-life time. List
 * claims run each item through the same path.
 */
using System.Collections.Generic;

using UnityEngine;

using Fentaza.Dreamscapes;
using Zenject;

public class RewardClaimerSystem
{
    [Inject]
    PlayerStateDataMutator playerStateDataMutator;
    [Inject]
    PlayerBoosterDataMutator playerBoosterDataMutator;
    [Inject]
    RewardAmountClaimer rewardAmountClaimer;
    [Inject]
    LifeSystem lifeSystem;

    public RewardClaimerSystem()
    {}

    /// <summary>
    /// A passed claimer overrides the injected default for this call only.
    /// </summary>
    public void ClaimReward(IRewardData rewardData, RewardAmountClaimer rewardClaimer = null)
    {
        int amount = 0;
        if (rewardClaimer != null)
            amount = rewardClaimer.GetAmount(rewardData);
        else
            amount = rewardAmountClaimer.GetAmount(rewardData);
        ClaimReward(rewardData, amount);
    }

    public void ClaimReward(IRewardData rewarData, int amount)
    {
        // Prize types not listed below match no case and have no effect.
        switch (rewarData.RewardType)
        {
            case IAPPrizeType.COIN:
                playerStateDataMutator.AddCoin(amount);
                break;

            case IAPPrizeType.LIFE:
                lifeSystem.IncreaseLife(amount);
                break;

            case IAPPrizeType.BOOSTER_SHOVEL:
                // Every booster reward is credited with source PLAYER.
                playerBoosterDataMutator.AddBoosterAmount(BoosterType.SHOVEL, amount, PlayerBoosterSource.PLAYER);
                break;

            case IAPPrizeType.BOOSTER_SHOVEL_STRIPE:
                playerBoosterDataMutator.AddBoosterAmount(BoosterType.SHOVEL_STRIPE, amount, PlayerBoosterSource.PLAYER);
                break;

            case IAPPrizeType.BOOSTER_SHOVEL_AREA:
                playerBoosterDataMutator.AddBoosterAmount(BoosterType.SHOVEL_AREA, amount, PlayerBoosterSource.PLAYER);
                break;

            case IAPPrizeType.BOOSTER_STRIPE_AREA:
                playerBoosterDataMutator.AddBoosterAmount(BoosterType.STRIPE_AREA, amount, PlayerBoosterSource.PLAYER);
                break;

            case IAPPrizeType.BOOSTER_RAINBOW:
                playerBoosterDataMutator.AddBoosterAmount(BoosterType.RAINBOW, amount, PlayerBoosterSource.PLAYER);
                break;

            case IAPPrizeType.BOOSTER_DOUBLE_FLYING:
                playerBoosterDataMutator.AddBoosterAmount(BoosterType.DOUBLE_FLYING, amount, PlayerBoosterSource.PLAYER);
                break;

            // Amount is ignored for this type.
            case IAPPrizeType.REPLENISH_LIFE:
                lifeSystem.ReplenishLife();
                break;

            // Amount goes to unlimited-life time, with an empty string as the first argument.
            case IAPPrizeType.UNLIMITED_LIVES:
                lifeSystem.AddUnlimitedLifeRemainingTime(string.Empty, amount);
                break;
        }
    }

    public void ClaimRewardList<T>(List<T> rewards, RewardAmountClaimer rewardClaimer = null) where T : IRewardData
    {
        // Count is read once and the list must not be null; each item uses the same optional
        // claimer.
        int count = rewards.Count;
        for (int i = 0; i < count; i++)
        {
            ClaimReward(rewards[i], rewardClaimer);
        }
    }
}
