/*
 * Holds the player's core game state for saving: level, coins, lives and their timing, stars, area
 * progress, language, ad-watch bookkeeping, unlimited-life timing, win and lose streaks, and a
 * special-event win counter. Scalar values live in obscured property objects created once in the
 * constructor and exposed with private setters. Three dictionaries that track per-key ad data have
 * public setters instead. The string constants beside them name storage keys for these values;
 * being const, they are never serialized with the object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Fentaza.Dreamscapes {
    [Serializable]
    [DataContract]
    public class PlayerStateData {
        public const string PLAYER_LEVEL_KEY = "GameLevel";
        public const string PLAYER_COIN_KEY = "PlayerGameCoin";
        public const string PLAYER_LIFE_KEY = "PlayerGameLife2";
        public const string PLAYER_LIFE_LAST_ADDED_KEY = "PlayerGameLifeLastAdded2";
        public const string PLAYER_STAR_KEY = "PlayerGameStar";
        public const string PLAYER_AREA_PROGRESS_KEY = "AreaProgressIndex";
        public const string PLAYER_EVER_PLAY_ON_KEY = "PlayerGameEverPlayOn";
        public const string PLAYER_CURRENT_LANGUAGE_KEY = "PlayerCurrentLanguage";
        public const string PLAYER_REWARD_ADS_VALID_TIME = "PlayerRewardAdsTime";
        public const string PLAYER_UNLIMITED_LIFE_REMAINING_TIME_KEY = "PlayerUnlimitedLifeRemainingTime";
        public const string PLAYER_UNLIMITED_LIFE_LAST_UPDATE_KEY = "PlayerUnlimitedLifeLastUpdate";
        public const string PLAYER_IS_EVER_SIGN_OUT_GOOGLE_SERVICES_KEY = "PlayerIsEverSignOutGoogleServicesKey";
        public const string PLAYER_IS_FIRST_TIME = "PlayerIsFirstTime";
        public const string PLAYER_LAST_PLAYON_ADS = "PlayerLastPlayOnAds";
        public const string PLAYER_ADS_WATCH_TRY_COUNT = "PlayerAdsWatchTryCount";
        public const string PLAYER_ADS_WATCH_LAST_CHANGED = "PlayerAdsWatchLastChanged";
        public const string PLAYER_WIN_STREAK_COUNT = "PlayerWinStreakCount";
        public const string PLAYER_WIN_STREAK_RESETABLE_COUNT = "PlayerWinStreakCountResetable";
        public const string PLAYER_WIN_STREAK_LAST_EVENT_ID = "PlayerWinStreakLastEventID";
        public const string PLAYER_LAST_LOADOUT_ADS = "PlayerLastLoadoutAds";
        public const string PLAYER_LOSE_STREAK_COUNT = "PlayerLoseStreakCount";

        //Special event
        public const string PLAYER_GOWN_WIN_LEVEL_COUNT = "PlayerGownWinLevelCount";
        public const string PLAYER_GOWN_WIN_LEVEL_LAST_EVENT_ID = "PlayerGownWinStreakLastEventID";
        public const string PLAYER_GOWN_WIN_LEVEL_LAST_CLEARED_EVENT_ID = "PlayerGownWinStreakLastClearedEventID";

        /// <summary>
        /// Constructor
        /// </summary>
        public PlayerStateData() {
            // Level starts at 1, while coin, life, star and the other properties built with no
            // argument take whatever their types' parameterless constructors give.
            level = new ObscuredIntReactiveProperty(1);
            coin = new ObscuredIntReactiveProperty();
            life = new ObscuredIntReactiveProperty();
            lifeLastChanged = new ObscuredDoubleReactiveProperty();
            star = new ObscuredIntReactiveProperty();
            currentAreaProgress = new ObscuredIntReactiveProperty();
            playerEverPlayOn = new ObscuredBoolReactiveProperty();
            currentLanguage = new ObscuredStringReactiveProperty(string.Empty);
            // Starts empty, and the Dictionary indexer throws KeyNotFoundException on a missing
            // key, so lookups need TryGetValue or ContainsKey.
            validWatchAds = new Dictionary<string, string>();
            unlimitedLifeRemainingTime = new ObscuredDoubleReactiveProperty();
            // Stored as local time in the current culture's default DateTime format, unlike the
            // fixed-pattern UTC timestamp in PlayerSaveMetaData, so code reading it back must
            // parse with matching culture rules.
            unlimitedLifeLastUpdate = new ObscuredStringReactiveProperty(DateTime.Now.ToString());
            isEverSignOutGoogleServices = new ObscuredBoolReactiveProperty();
            isFirstTime = new ObscuredBoolReactiveProperty();
            lastPlayOnAds = new ObscuredDoubleReactiveProperty();
            lastLoadoutAds = new ObscuredDoubleReactiveProperty();
            playerLoseStreakCount = new ObscuredIntReactiveProperty();

            // The try-count and last-changed maps are separate dictionaries keyed by string, and
            // nothing here keeps their key sets in step, so code updating one should consider the
            // other.
            watchRewardAdsTryCount = new Dictionary<string, int>();
            watchRewardAdsLastChanged = new Dictionary<string, double>();

            // The win-streak counters and their last event id start explicitly at 0 and an empty
            // string, as do the special-event fields below.
            playerWinStreakCount = new ObscuredIntReactiveProperty(0);
            playerWinStreakResetableCount = new ObscuredIntReactiveProperty(0);
            playerWinStreakLastEventId = new ObscuredStringReactiveProperty(string.Empty);

            // The special-event counter and both of its event ids are separate fields from the
            // regular win streak, so resetting one group leaves the other untouched.
            playerGownWinLevelCount = new ObscuredIntReactiveProperty(0);
            playerGownWinLevelLastEventId = new ObscuredStringReactiveProperty(string.Empty);
            playerGownWinLevelLastClearedEventId = new ObscuredStringReactiveProperty(string.Empty);
        }

        #region Member

        /// <summary>
        /// A private setter means only this class can swap the property instance, so other code
        /// holds and works through the object created in the constructor.
        /// </summary>
        [DataMember] public ObscuredIntReactiveProperty level { get; private set; }

        [DataMember] public ObscuredIntReactiveProperty coin { get; private set; }

        [DataMember] public ObscuredIntReactiveProperty life { get; private set; }

        [DataMember] public ObscuredDoubleReactiveProperty lifeLastChanged { get; private set; }

        [DataMember] public ObscuredIntReactiveProperty star { get; private set; }

        [DataMember] public ObscuredIntReactiveProperty currentAreaProgress { get; private set; }

        [DataMember] public ObscuredBoolReactiveProperty playerEverPlayOn { get; private set; }

        [DataMember] public ObscuredStringReactiveProperty currentLanguage { get; private set; }

        /// <summary>
        /// Unlike the property members, this dictionary has a public setter, so callers may replace
        /// it outright, including with null.
        /// </summary>
        [DataMember] public Dictionary<string, string> validWatchAds { get; set; }

        [DataMember] public ObscuredDoubleReactiveProperty unlimitedLifeRemainingTime { get; private set; }

        [DataMember] public ObscuredStringReactiveProperty unlimitedLifeLastUpdate { get; private set; }

        [DataMember] public ObscuredBoolReactiveProperty isEverSignOutGoogleServices { get; private set; }

        [DataMember] public ObscuredBoolReactiveProperty isFirstTime { get; private set; }

        [DataMember] public ObscuredDoubleReactiveProperty lastPlayOnAds { get; private set; }

        [DataMember] public ObscuredDoubleReactiveProperty lastLoadoutAds { get; private set; }

        [DataMember] public ObscuredIntReactiveProperty playerLoseStreakCount { get; private set; }

        /// <summary>
        /// These also have public setters, and whatever instance the property holds when the object
        /// is serialized is the one that gets written.
        /// </summary>
        [DataMember] public Dictionary<string, int> watchRewardAdsTryCount { get; set; }
        [DataMember] public Dictionary<string, double> watchRewardAdsLastChanged { get; set; }

        [DataMember] public ObscuredIntReactiveProperty playerWinStreakCount { get; private set; }

        [DataMember] public ObscuredIntReactiveProperty playerWinStreakResetableCount { get; private set; }

        [DataMember] public ObscuredStringReactiveProperty playerWinStreakLastEventId { get; private set; }

        [DataMember] public ObscuredIntReactiveProperty playerGownWinLevelCount { get; private set; }

        [DataMember] public ObscuredStringReactiveProperty playerGownWinLevelLastEventId { get; private set; }

        [DataMember] public ObscuredStringReactiveProperty playerGownWinLevelLastClearedEventId { get; private set; }

        #endregion
    }
}
