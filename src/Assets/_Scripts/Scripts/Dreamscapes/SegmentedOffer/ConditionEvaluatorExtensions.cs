/*
 * Condition checks used by ConditionEvaluator, one for each kind of condition. Each check begins
 * by returning false when the condition's type differs from its key, and only after that match
 * does it cast the payload, so a mismatched type never touches the payload. Relational checks hand
 * the player value and the RelationalOperatorOfferPayload to
 * RelationalOperatorHelper.DoComparison.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ConditionEvaluatorExtensions
{
    #region Public Methods

        public static bool Evaluate_RelationalComparison(this SegmentedOfferCondition condition, string key, int playerData)
        {
            if (condition.type != key)
                return false;
                
            // The cast succeeds for parsed conditions because ParseCondition builds a
            // RelationalOperatorOfferPayload for every relational type passed here.
            return RelationalOperatorHelper.DoComparison(playerData, (RelationalOperatorOfferPayload) condition.payload);
        }

        /// <summary>
        /// Float overload, used for TotalIapTransaction.
        /// </summary>
        public static bool Evaluate_RelationalComparison(this SegmentedOfferCondition condition, string key, float playerData)
        {
            if (condition.type != key)
                return false;
                
            return RelationalOperatorHelper.DoComparison(playerData, (RelationalOperatorOfferPayload) condition.payload);
        }

        /// <summary>
        /// The payload is ignored: a matching type passes exactly when the player flag is true.
        /// </summary>
        public static bool Evaluate_Exist(this SegmentedOfferCondition condition, string key, bool playerData)
        {
            if (condition.type != key)
                return false;
                
            return playerData;
        }

        /// <summary>
        /// Passes when the inspected offer's ID is absent from the rejected list, and fails once
        /// that ID has been rejected.
        /// </summary>
        public static bool Evaluate_RejectedOffers(this SegmentedOfferCondition condition, IEnumerable<string> rejectedOffers, string inspectedOfferID)
        {
            if (condition.type != ConditionTypes.DONT_SHOW_IF_REJECTED)
                return false;
            
            var result = true;

            if (rejectedOffers.Contains(inspectedOfferID))
            {
                result = false;
                return result;
            }
            
            return result;
        }

        /// <summary>
        /// Passes outright when the offer was never shown; otherwise the number of times its ID
        /// appears in the shown list is compared. Example: shown [A, B, A] and offer A give a count
        /// of 2.
        /// </summary>
        public static bool Evaluate_MaxCountShowedOffers(this SegmentedOfferCondition condition, IEnumerable<string> showedOffers, string inspectedOfferID)
        {
            if (condition.type != ConditionTypes.SHOWED_OFFERS_MAX_AMOUNT)
                return false;

            // Unlike the direct casts, as yields null instead of throwing when the payload is not
            // relational.
            var relationalOfferCondition = condition.payload as RelationalOperatorOfferPayload;
            var result = true;

            if (!showedOffers.Contains(inspectedOfferID))
                return result;

            var showedOffersDetail = showedOffers.Where(offer => offer == inspectedOfferID)
                .Select(offer => offer);

            result = RelationalOperatorHelper.DoComparison(showedOffersDetail.Count(), relationalOfferCondition);

            return result;
        }
        
        /// <summary>
        /// Passes when at least one unlocked booster's amount satisfies the comparison; a locked
        /// booster counts as false whatever its amount, and DoComparison is skipped for it.
        /// </summary>
        public static bool Evaluate_AnyUnlockedBoosterAmount(this SegmentedOfferCondition condition, ISegmentedOfferDataAdapter dataAdapter)
        {
            if (condition.type != ConditionTypes.ANY_UNLOCKED_BOOSTER_AMOUNT)
                return false;

            var relationalOfferCondition = (RelationalOperatorOfferPayload) condition.payload;
            
            var rainbowResult = dataAdapter.IsRainbowBoosterUnlocked && RelationalOperatorHelper.DoComparison(dataAdapter.RainbowBoosterAmount, relationalOfferCondition);
            var urnResult = dataAdapter.IsUrnScepterBoosterUnlocked && RelationalOperatorHelper.DoComparison(dataAdapter.UrnScepterBoosterAmount, relationalOfferCondition);
            var doubleArcherResult = dataAdapter.IsDoubleArcherBoosterUnlocked && RelationalOperatorHelper.DoComparison(dataAdapter.DoubleArcherBoosterAmount, relationalOfferCondition);
            var magicWandResult = dataAdapter.IsMagicWandBoosterUnlocked && RelationalOperatorHelper.DoComparison(dataAdapter.MagicWandBoosterAmount, relationalOfferCondition);
            
            return rainbowResult || urnResult || doubleArcherResult || magicWandResult;
        }
    #endregion
}
