/// <summary>
/// String keys naming each kind of offer condition, each equal to its own identifier. A condition's
/// JSON "type" is compared against them, both to choose the payload class in
/// OfferBundle.ParseCondition and to pick the matching check in ConditionEvaluator; a type not
/// listed here parses with an empty payload and never passes.
/// </summary>
public class ConditionTypes
{
        public const string HAS_ONLINE_OFFER = "HAS_ONLINE_OFFER";
        public const string DONT_SHOW_IF_REJECTED = "DONT_SHOW_IF_REJECTED";
        public const string SHOWED_OFFERS_MAX_AMOUNT = "SHOWED_OFFERS_MAX_AMOUNT";
        public const string PLAYER_LEVEL = "PLAYER_LEVEL";
        public const string FINISHED_AREA = "FINISHED_AREA";
        public const string PLAYER_COINS = "PLAYER_COINS";
        public const string PLAYER_LIVES = "PLAYER_LIVES";
        public const string HAS_INFINITE_LIVES = "HAS_INFINITE_LIVES";
        public const string TOTAL_IAP_COUNT = "TOTAL_IAP_COUNT";
        public const string TOTAL_IAP_TRANSACTION = "TOTAL_IAP_TRANSACTION";
        public const string IS_MAGIC_WAND_UNLOCKED = "IS_MAGIC_WAND_UNLOCKED";
        public const string MAGIC_WAND_AMOUNT = "MAGIC_WAND_AMOUNT";
        public const string IS_RAINBOW_UNLOCKED = "IS_RAINBOW_UNLOCKED";
        public const string RAINBOW_AMOUNT = "RAINBOW_AMOUNT";
        public const string IS_URN_SCEPTER_UNLOCKED = "IS_URN_SCEPTER_UNLOCKED";
        public const string URN_SCEPTER_AMOUNT = "URN_SCEPTER_AMOUNT";
        public const string IS_DOUBLE_ARCHER_UNLOCKED = "IS_DOUBLE_ARCHER_UNLOCKED";
        public const string DOUBLE_ARCHER_AMOUNT = "DOUBLE_ARCHER_AMOUNT";
        /// <summary>
        /// Unlike the per-booster amount keys, this one checks all four boosters and passes if any
        /// unlocked one satisfies the comparison.
        /// </summary>
        public const string ANY_UNLOCKED_BOOSTER_AMOUNT = "ANY_UNLOCKED_BOOSTER_AMOUNT";
}
