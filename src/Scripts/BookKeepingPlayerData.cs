// What the game knows about the player right now: life state, which features the level unlocks, version flags, coin analytics.
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using Zenject;
using Dreamscapes.Quest;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingPlayerData
    {
        [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
        [Inject] private GameConfigGetter gameConfigGetter;
        [Inject] private LifeSystem lifeSystem;
        /// <summary>
        /// QuestSystem may be unbound, so IsMaxQuestReached checks it for null.
        /// </summary>
        [InjectOptional] private QuestSystem questSystem;

        /// <summary>
        /// These are reactive so windows can subscribe; UniRx skips notifying subscribers when the
        /// same value is set again.
        /// </summary>
        public ReactiveProperty<bool> isAppVersionOutOfDate = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> isAppVersionMandatoryUpdate = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> isConfigVersionOutOfDate = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> isUsingLoadoutAdsBonus = new ReactiveProperty<bool>(false);

        #region Analytics
        /// <summary>
        /// Only the latest coin event is kept: each SetCoinGet or SetCoinUsed call overwrites the
        /// previous amount and source instead of adding to them.
        /// </summary>
        public int coin_coinGotCount;
        public AnalyticsConst.CoinSource coin_source;
        public int coin_coinSpentCount;
        public AnalyticsConst.CoinUsageGoal coin_usageGoal;
        public int refillLive_liveAdd;
        #endregion

        private int Level
        {
            // Read from PlayerLevelProgressSystem on every access, so every gate below follows
            // level changes without caching.
            get { return playerLevelProgressSystem.GetLevelValue(); }
        }

        private bool IsLevelReached(MultipliedObscuredInt requiredLevel)
        {
            // A gate with no configured level stays closed; otherwise it opens at the required
            // level inclusive, so with a requirement of 10, level 9 gives false and level 10 gives
            // true.
            return requiredLevel != null && Level >= (int)requiredLevel.Value;
        }

        public bool IsPlayerLifeEmpty
        {
            get { return lifeSystem.IsPlayerLifeEmpty(); }
        }

        public bool IsPlayerLifeMaximum
        {
            get { return lifeSystem.IsPlayerLifeMaximum(string.Empty); }
        }

        public bool IsPlayerLifeUnlimited
        {
            get { return lifeSystem.IsPlayerLifeUnlimited(string.Empty); }
        }

        // The player has beaten the last level the game lets them play.
        public bool IsMaxLevelReached
        {
            // The comparison is strict: with a limit of 50, a player on level 50 has not reached
            // the maximum, and level 51 has.
            get { return Level > (int)gameConfigGetter.GameConfig_Gameplay_GetMaxPlayableLevelLimit().Value; }
        }

        // Every quest of the game is finished and no new one is open.
        public bool IsMaxQuestReached
        {
            get
            {
                if (questSystem == null) return false;
                // Both conditions are needed, because with no finished quests yet an empty active
                // list would otherwise count as finishing everything.
                return questSystem.GetActiveQuests().Count == 0 && questSystem.GetFinishedQuestIds().Count > 0;
            }
        }

        // New levels are only fetched while the installed app is current.
        public bool ShouldDownloadMissingLevels
        {
            // Only the app version flag matters here; the mandatory-update and config flags do not
            // affect downloading.
            get { return !isAppVersionOutOfDate.Value; }
        }

        public bool ShouldShowAnnouncement
        {
            get { return IsLevelReached(gameConfigGetter.GameConfig_Misc_GetAnnouncementUILevel()); }
        }

        public bool ShouldShowAnnouncementReward
        {
            get { return IsLevelReached(gameConfigGetter.GameConfig_Misc_GetAnnouncementRewardUILevel()); }
        }

        public bool ShouldShowRemoteIAP
        {
            get { return IsLevelReached(gameConfigGetter.GameConfig_Misc_GetRemoteIAPUILevel()); }
        }

        public bool ShouldShowForcedAds
        {
            get { return IsLevelReached(gameConfigGetter.GameConfig_Misc_GetForcedAdsUILevel()); }
        }

        public bool ShouldShowPeriodicChallenge
        {
            get { return IsLevelReached(gameConfigGetter.GameConfig_Misc_GetPeriodicChallengeUILevel()); }
        }

        public bool ShouldShowWinStreakBuff
        {
            get { return IsLevelReached(gameConfigGetter.GameConfig_Misc_GetWinStreakLiveOpsLevel()); }
        }

        public bool ShouldShowWinLevelGown
        {
            get { return IsLevelReached(gameConfigGetter.GameConfig_Misc_GetWinLevelGownLiveOpsLevel()); }
        }

        /// <summary>
        /// Each setter writes through the reactive property, so subscribed windows are notified of
        /// the change.
        /// </summary>
        public void SetIsAppVersionOutOfDate(bool value)
        {
            isAppVersionOutOfDate.Value = value;
        }

        public void SetIsAppVersionMandatoryUpdate(bool value)
        {
            isAppVersionMandatoryUpdate.Value = value;
        }

        public void SetIsConfigVersionOutOfDate(bool value)
        {
            isConfigVersionOutOfDate.Value = value;
        }

        public void SetIsUsingLoadoutAdsBonus(bool value)
        {
            isUsingLoadoutAdsBonus.Value = value;
        }

        /// <summary>
        /// Amount and source are replaced together so analytics always reads a matching pair.
        /// </summary>
        public void SetCoinGet(int amount, AnalyticsConst.CoinSource source)
        {
            coin_coinGotCount = amount;
            coin_source = source;
        }

        public void SetCoinUsed(int amount, AnalyticsConst.CoinUsageGoal usageGoal)
        {
            coin_coinSpentCount = amount;
            coin_usageGoal = usageGoal;
        }
    }
}
