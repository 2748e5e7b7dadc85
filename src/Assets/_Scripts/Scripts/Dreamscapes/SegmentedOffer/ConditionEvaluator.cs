/*
 * Decides whether one offer condition holds by chaining every condition check with ||, passing
 * each check the matching player value read from the injected data adapter. Each check in
 * ConditionEvaluatorExtensions returns false unless the condition's type equals its own key, so at
 * most the one check whose key matches can return true, and the chain works as a dispatch on the
 * condition type. A type with no check in the chain makes Evaluate return false.
 */
using UnityEngine;
using Zenject;

public class ConditionEvaluator
{
   #region Injected Fields

       /// <summary>
       /// Supplies player and offer state; SegmentedOfferInstaller binds it to
       /// SOLLERIOSegmentedOfferDataAdapter.
       /// </summary>
       [Inject] protected ISegmentedOfferDataAdapter dataAdapter;

   #endregion
   
   
   #region Public Methods

        public bool Evaluate(SegmentedOfferCondition condition, OfferBundle inspectedOffer)
        {
            // Adapter properties are read as arguments for each check reached before a match, so a
            // type later in the chain causes more property reads, while the order has no effect on
            // the result. Example: a PLAYER_LIVES condition reads HasOnlineOffer, the rejected and
            // shown lists, level, area, coins and lives before it compares.
            return condition.Evaluate_Exist(ConditionTypes.HAS_ONLINE_OFFER, dataAdapter.HasOnlineOffer) ||
                condition.Evaluate_RejectedOffers(dataAdapter.RejectedOffers, inspectedOffer.ID) ||
                condition.Evaluate_MaxCountShowedOffers(dataAdapter.ShowedOffers, inspectedOffer.ID) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.PLAYER_LEVEL, dataAdapter.PlayerLevel) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.FINISHED_AREA, dataAdapter.PlayerArea) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.PLAYER_COINS, dataAdapter.PlayerCoins) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.PLAYER_LIVES, dataAdapter.PlayerLives) ||
                condition.Evaluate_Exist(ConditionTypes.HAS_INFINITE_LIVES, dataAdapter.HasInfiniteLives) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.TOTAL_IAP_COUNT, dataAdapter.TotalIapCount) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.TOTAL_IAP_TRANSACTION, dataAdapter.TotalIapTransaction) ||
                condition.Evaluate_Exist(ConditionTypes.IS_MAGIC_WAND_UNLOCKED, dataAdapter.IsMagicWandBoosterUnlocked) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.MAGIC_WAND_AMOUNT, dataAdapter.MagicWandBoosterAmount) ||
                condition.Evaluate_Exist(ConditionTypes.IS_RAINBOW_UNLOCKED, dataAdapter.IsRainbowBoosterUnlocked) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.RAINBOW_AMOUNT, dataAdapter.RainbowBoosterAmount) ||
                condition.Evaluate_Exist(ConditionTypes.IS_URN_SCEPTER_UNLOCKED, dataAdapter.IsUrnScepterBoosterUnlocked) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.URN_SCEPTER_AMOUNT, dataAdapter.UrnScepterBoosterAmount) ||
                condition.Evaluate_Exist(ConditionTypes.IS_DOUBLE_ARCHER_UNLOCKED, dataAdapter.IsDoubleArcherBoosterUnlocked) ||
                condition.Evaluate_RelationalComparison(ConditionTypes.DOUBLE_ARCHER_AMOUNT, dataAdapter.DoubleArcherBoosterAmount) ||
                condition.Evaluate_AnyUnlockedBoosterAmount(dataAdapter);
        }

   #endregion
}
