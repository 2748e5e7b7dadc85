/*
 * Holds the player's in-app purchase state: schedule dates and levels per key, claimed rewards,
 * offer history lists, the last offer time, purchase totals and per-item buy counts. The
 * constructor creates most fields. totalIapTransactionCount keeps its default of 0, and
 * activeOfferBundleId stays null until something sets it, so readers of that field must allow for
 * null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    [DataContract]
    public class PlayerIAPData
    {
        public const string PLAYER_IAP_SCHEDULE_DATE_ENCOUNTER_KEY = "PlayerIAPScheduleDateEncounter";
        
        public const string PLAYER_IAP_SCHEDULE_LEVEL_ENCOUNTER_KEY = "PlayerIAPScheduleLevelEncounter";

        public const string PLAYER_IAP_CLAIM_REWARD = "PlayerClaimReward";
        public const string PLAYER_IAP_TYPE = "PlayerIAPType";
        public const string PLAYER_SHOWED_OFFERS = "PlayerShowedOffers";
        public const string PLAYER_REJECTED_OFFERS = "PlayerRejectedOffers";
        public const string PLAYER_BOUGHT_OFFERS = "PlayerBoughtOffers";
        public const string PLAYER_LAST_TIME_SHOW_OFFER ="PlayerLastTimeShowOffer";
        public const string PLAYER_SUM_IAP_TRANSACTION ="PlayerSumIapTransaction";
        public const string PLAYER_TOTAL_IAP_TRANSACTION_COUNT = "PlayerTotalIapTransactionCount";
        public const string PLAYER_ACTIVE_OFFER_BUNDLE = "PlayerActiveOfferBundle";
        public const string PLAYER_IAP_BUY_COUNT_KEY = "PlayerIAPBuyCount";

        /// <summary>
        /// End dates are kept as strings, so a reader must parse them before comparing.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> iapScheduleEndDate;

        [DataMember]
        public Dictionary<string, int> iapLastLevelMet;

        [DataMember]
        public ObscuredStringReactiveCollection claimRewardList;

        [DataMember]
        public ObscuredStringReactiveProperty playerIAPType;

        /// <summary>
        /// These are plain lists, so the same offer id can appear more than once.
        /// </summary>
        [DataMember]
        public List<string> showedOffers;

        [DataMember]
        public List<string> rejectedOffers;

        [DataMember]
        public List<string> boughtOffers;

        [DataMember]
        public System.DateTime lastTimeShowOffer;

        /// <summary>
        /// Stored as a float, which keeps only about seven significant digits of a running total.
        /// </summary>
        [DataMember]
        public float sumIapTransaction;

        [DataMember]
        public int totalIapTransactionCount;

        [DataMember]
        public string activeOfferBundleId;

        [DataMember]
        public Dictionary<string, int> buyIAPCountList;
        
        public PlayerIAPData()
        {
            iapScheduleEndDate = new Dictionary<string, string>();
            iapLastLevelMet = new Dictionary<string, int>();
            buyIAPCountList = new Dictionary<string, int>();
            claimRewardList = new ObscuredStringReactiveCollection();
            // Starts as an empty string rather than the property's own default.
            playerIAPType = new ObscuredStringReactiveProperty(string.Empty);
            showedOffers = new List<string>();
            rejectedOffers = new List<string>();
            boughtOffers = new List<string>();
            // A new DateTime() equals DateTime.MinValue, so a fresh record holds the earliest
            // possible time until an offer time is written.
            lastTimeShowOffer = new System.DateTime();
            sumIapTransaction = 0;
        }

    }
}
