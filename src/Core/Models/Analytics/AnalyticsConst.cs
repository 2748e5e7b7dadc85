// The analytics vocabulary: the enums that describe where coins, boosters, bombs, offers and clicks come from, and name maps.
using System.Collections.Generic;
using Fentaza.Dreamscapes.UI;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Holds only nested enums and name maps. Members take implicit values 0, 1, 2 and so on in
    /// declaration order, so inserting or reordering members shifts the number of every later
    /// member wherever it is stored or sent as an int.
    /// </summary>
    public static class AnalyticsConst
    {
        public enum AddBonusMoveSource { PLAY_ON, LOADOUT_ADS }
        public enum AdviceOfferType { USE, BUY }
        public enum BombSource { BOARD_INITIAL, BONUS_RULE, BOOSTER, CLOWN_ARCHER, CLOWN_MUSICIAN, CLOWN_WIZARD, MATCH_CASCADE, MATCH_PIECE, PLAYER_KEEP }
        /// <summary>
        /// Four single bombs come first, then the ten two-bomb combinations. Each pair is named
        /// once, in one fixed order (CLOWN_ARCHER, never ARCHER_CLOWN).
        /// </summary>
        public enum BombType
        {
            ARCHER, CLOWN, MUSICIAN, WIZARD,
            ARCHER_ARCHER, ARCHER_MUSICIAN, ARCHER_WIZARD, CLOWN_ARCHER, CLOWN_CLOWN, CLOWN_MUSICIAN, CLOWN_WIZARD,
            MUSICIAN_MUSICIAN, MUSICIAN_WIZARD, WIZARD_WIZARD
        }
        public enum BoosterFrom { COIN, COMPLETE_DAY, DAILY_LOGIN, IAP, PERIODIC_MILESTONE }
        public enum BoosterRvRewardType { ADD_MOVES }
        /// <summary>
        /// BoosterValueType, CoinUsageGoal and IAPSource share names but not numbers: SHOVEL is 0
        /// here, 3 in CoinUsageGoal and 4 in IAPSource. Convert between them by name, not by
        /// casting.
        /// </summary>
        public enum BoosterValueType { SHOVEL, SHOVEL_STRIPE, SHOVEL_AREA, CLOWN, DOUBLE_ARCHER, MUSICIAN_WIZARD }
        public enum ClickLogPageId { COIN_SHOP, GO_PERIODIC_CHALLANGE, WIDGET_PERIODIC_CHALLANGE }
        public enum ClickLogSource { TOP_BAR, NOT_ENOUGH_COIN }
        public enum CoinSource { COMPLETE_MILESTONE, IAP, INCENTIVE_VIDEO }
        public enum CoinUsageGoal { ADD_MOVE, CHANGE_DECORATION, REPLENISH_LIFE, SHOVEL, SHOVEL_STRIPE, SHOVEL_AREA, CLOWN, DOUBLE_ARCHER, MUSICIAN_WIZARD }
        public enum ConfigCheckResult { SUCCESS, NO_UPDATE, ERROR }
        public enum EndResult { WIN, LOSE }
        public enum IAPDataSource { LOCAL, REMOTE }
        public enum IAPOfferType { OFFER_VIEW, OFFER_TAKEN, OFFER_IGNORED, OFFER_REJECTED, OFFER_CLAIMED }
        public enum IAPSource { IAP_OFFER, OFFER, CHANGE_DECORATION, REPLENISH_LIFE, SHOVEL, SHOVEL_STRIPE, SHOVEL_AREA, CLOWN, DOUBLE_ARCHER, MUSICIAN_WIZARD }
        public enum IncentAdsSource { COIN_WIDGET, LIFE_WIDGET, MORE_COIN }
        public enum LevelUpdateCheck { UPDATE_AVAILABLE, NO_UPDATE, ERROR }
        public enum LevelUpdateCondition { SUCCESS, FAIL }
        public enum LevelUpdateResult { SUCCESS, NO_UPDATE, FAIL }
        public enum PeriodicLevelCheckResult { SUCCESS, NO_UPDATE, ERROR }
        public enum PeriodicLevelCheckSource { LOADING, PCBANNER }
        public enum PeriodicLevelUpdateCondition { SUCCESS, FAIL }
        public enum PlayMode { LIMITED_MOVE, LIMITED_TIME }
        public enum PlayOnSelection { COIN, ADS, DECLINE }
        public enum SaveLoadType { SAVE, LOAD }
        public enum SocialEventType { ASK_LIFE, SEND_LIFE }
        /// <summary>
        /// NONE is 0, so a default TutorialResult reads as NONE.
        /// </summary>
        public enum TutorialResult { NONE, YES, NO }

        /// <summary>
        /// Lookup tables from UI states, or from tutorial asset names, to the values analytics
        /// reports. A state missing from a map has no entry, so the indexer throws
        /// KeyNotFoundException for it. ClickLogSourceMap holds only MainMenu, and
        /// WIDGET_PERIODIC_CHALLANGE is the value of no ClickLogPageIdMap entry.
        /// </summary>
        public static class TranslateString
        {
            // Which UI state counts as which analytics page when it is opened.
            public static readonly Dictionary<EnumState, ClickLogPageId> ClickLogPageIdMap = new Dictionary<EnumState, ClickLogPageId>
            {
                { EnumState.IAP_Shop, ClickLogPageId.COIN_SHOP },
                { EnumState.PeriodicChallengeMenu, ClickLogPageId.GO_PERIODIC_CHALLANGE },
            };

            // Which previous UI state is reported as the source of the click.
            public static readonly Dictionary<EnumState, ClickLogSource> ClickLogSourceMap = new Dictionary<EnumState, ClickLogSource>
            {
                { EnumState.MainMenu, ClickLogSource.TOP_BAR },
            };

            // Environment tutorial sequence (asset) name -> the name analytics and the home UI use for it.
            public static readonly Dictionary<string, string> EnvironmentTutorialDictionary = new Dictionary<string, string>
            {
                { "FIRST_QUEST", "FIRST_QUEST" },
                { "SECOND_QUEST", "SECOND_QUEST" },
                { "EDIT_DECORATION", "EDIT_DECORATION" },
            };
        }
    }
}
