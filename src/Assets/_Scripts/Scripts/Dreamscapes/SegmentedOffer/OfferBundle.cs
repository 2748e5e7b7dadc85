/*
 * Describes one purchasable offer and builds it from either of two sources: an entry in the local
 * offer database JSON, or a remote announcement. Local entries carry eligibility conditions,
 * parsed one by one into SegmentedOfferCondition objects whose payload class depends on the
 * condition type; online offers carry none. SegmentedOfferSystem stores, selects and looks up the
 * resulting bundles by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Fentaza.Dreamscapes;

public class OfferBundle
{
    /// <summary>
    /// The identity used by the shown, bought and rejected lists and by the saved active offer ID.
    /// </summary>
    public string ID;
    public string iapID;
    public float duration;
    /// <summary>
    /// A negative value means no purchase cap; otherwise the number of purchases recorded in
    /// boughtOffers is checked against it.
    /// </summary>
    public int maxTransaction;
    public string imagePath;
    public int widgetID;
    public string displayedDiscountValue;
    /// <summary>
    /// Local offers are sorted ascending by this value, so a lower number is checked first.
    /// </summary>
    public int priority;
    /// <summary>
    /// Null for online offers, which are selected without condition checks.
    /// </summary>
    public List<SegmentedOfferCondition> conditions;
    public List<GenericReward> rewards;
    public OfferBundleTypes offerBundleType;
    /// <summary>
    /// Only online offers set this; local offers leave it null.
    /// </summary>
    public DateTime? expiryDate;
    /// <summary>
    /// Offer IDs removed from the rejected list when this offer is bought.
    /// </summary>
    public List<string> resetRejectedOffers;

    /// <summary>
    /// Each field is read by key with no default, so a key missing from the entry makes the whole
    /// parse fail.
    /// </summary>
    public static OfferBundle CreateLocalOffer(JToken jToken)
    {
        return new OfferBundle()
        {
            ID = jToken["ID"].ToObject<string>(),
            iapID = jToken["iapID"].ToObject<string>(),
            duration = jToken["duration"].ToObject<float>(),
            expiryDate = null,
            maxTransaction = jToken["maxTransaction"].ToObject<int>(),
            imagePath = jToken["imagePath"].ToObject<string>(),
            widgetID = jToken["widgetID"].ToObject<int>(),
            displayedDiscountValue = jToken["displayedDiscountValue"].ToObject<string>(),
            priority = jToken["priority"].ToObject<int>(),
            conditions = ParseConditionList(jToken["conditions"]),
            rewards = jToken["rewards"].ToObject<List<GenericReward>>(),
            offerBundleType = OfferBundleTypes.LOCAL,
            resetRejectedOffers = jToken["resetRejectedOffers"].ToObject<List<string>>()
        };
    }
    
    /// <summary>
    /// The announcement's action data must be OpenIAPActionData, or the cast throws.
    /// </summary>
    public static OfferBundle CreateOnlineOffer(Announcement announcement)
    {
        var actionData = (OpenIAPActionData) announcement.GetAction().actionData;
        
        return new OfferBundle()
        {
            ID = announcement.GetId(),
            iapID = actionData.iapBundleName,
            duration = actionData.encounterTime,
            expiryDate = actionData.expiryDate,
            maxTransaction = actionData.maximumTransactionCount,
            imagePath = announcement.GetLocalizedImageURL(string.Empty),
            widgetID = actionData.widgetID,
            displayedDiscountValue = string.Empty,
            priority = 0,
            conditions = null,
            rewards = actionData.rewards,
            offerBundleType = OfferBundleTypes.ONLINE,
            resetRejectedOffers = new List<string>()
        };
    }

    /// <summary>
    /// Keeps the order of the JSON conditions array.
    /// </summary>
    private static List<SegmentedOfferCondition> ParseConditionList(JToken jToken)
    {
        var conditions = new List<SegmentedOfferCondition>();

        for (var i = 0; i < jToken.Count(); i++)
        {
            conditions.Add(ParseCondition(jToken[i]));
        }
        return conditions;
    }

    /// <summary>
    /// An unlisted type keeps a fresh empty OfferPayload, and such a condition makes its whole
    /// offer ineligible, because ConditionEvaluator returns false for it.
    /// </summary>
    private static SegmentedOfferCondition ParseCondition(JToken jToken)
    {
        var conditionType = jToken["type"].ToString();
        OfferPayload payload = new OfferPayload();

        switch (conditionType)
        {
            #region Payload : OfferCondition
            
            case ConditionTypes.HAS_ONLINE_OFFER:
            case ConditionTypes.HAS_INFINITE_LIVES:
            case ConditionTypes.IS_RAINBOW_UNLOCKED:
            case ConditionTypes.IS_MAGIC_WAND_UNLOCKED:
            case ConditionTypes.IS_URN_SCEPTER_UNLOCKED:
            case ConditionTypes.IS_DOUBLE_ARCHER_UNLOCKED:
            case ConditionTypes.DONT_SHOW_IF_REJECTED:
                // These types are decided by a player flag alone, so the base payload has no
                // fields to read.
                payload = jToken["payload"].ToObject<OfferPayload>();
                break;
                
            #endregion


            #region Payload : RelationalOperatorComparisonOfferCondition

            case ConditionTypes.PLAYER_COINS:
            case ConditionTypes.PLAYER_LEVEL:
            case ConditionTypes.PLAYER_LIVES:
            case ConditionTypes.FINISHED_AREA:
            case ConditionTypes.RAINBOW_AMOUNT:
            case ConditionTypes.TOTAL_IAP_COUNT:
            case ConditionTypes.MAGIC_WAND_AMOUNT:
            case ConditionTypes.URN_SCEPTER_AMOUNT:
            case ConditionTypes.DOUBLE_ARCHER_AMOUNT:
            case ConditionTypes.TOTAL_IAP_TRANSACTION:
            case ConditionTypes.ANY_UNLOCKED_BOOSTER_AMOUNT:
            case ConditionTypes.SHOWED_OFFERS_MAX_AMOUNT:

                // Relational types need this subclass, because the evaluator casts the payload to
                // it.
                payload = jToken["payload"].ToObject<RelationalOperatorOfferPayload>();
                break;

            #endregion

            default:
                break;
        }

        return new SegmentedOfferCondition
        {
            type = conditionType,
            payload = payload
        };
    }
}
