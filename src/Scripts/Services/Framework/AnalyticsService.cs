/*
 * Turns game events into named analytics events by building a parameter dictionary and handing it
 * to an injected analytics module. Each public Trigger_ method starts from CreateAnalyticsEvent,
 * which fills a shared set of player, currency, booster, build and login fields. The method then
 * adds its own fields, mostly read from injected bookkeeping objects, and passes the dictionary to
 * SendCustomEvent. SendCustomEvent forwards the event to the module and then fires a signal that
 * carries only the event name. Several triggers first bump a persisted counter, so the common
 * fields they send already show the new value.
 */
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using Fentaza.Auth;

namespace Fentaza.Dreamscapes {
    /// <summary>
    /// Holds no per-event state of its own: every event-specific value is read from the injected
    /// bookkeeping objects at the moment a trigger runs. Callers must therefore fill in the
    /// matching bookkeeping fields before calling a Trigger_ method, or the event carries whatever
    /// was stored last.
    /// </summary>
    public class AnalyticsService {

        /// <summary>
        /// Receives every event this class sends, through SendCustomEvent.
        /// </summary>
        [Inject] private IAnalyticsModule module;
        [Inject] private AppEnvironmentData appEnvironmentData;

        [Inject] private AppBuildIdentifier appBuildIdentifier;
        [Inject] private GameConfigGetter gameConfigGetter;
        [Inject] private PeriodicChallengeSystem periodicChallengeSystem;
        /// <summary>
        /// Fired once per sent event, after the module call, with only the event name as payload.
        /// </summary>
        [Inject] private GlobalSignal.AnalyticsEventFireSignal analyticsEventFireSignal;
        [Inject] private LifeSystem lifeSystem;

        [Inject] private PlayerDataManager playerDataManager;
        [Inject] private PlayerStateData playerStateData;
        [Inject] private PlayerBoosterDataMutator playerBoosterDataMutator;
        /// <summary>
        /// Source of the playID, iapID, questID and sessionCount values in the common fields, and
        /// of lastLevelPlayedName for events sent outside a match.
        /// </summary>
        [Inject] private PlayerAnalyticsData playerAnalyticsData;
        [Inject] private PlayerAnalyticsDataMutator playerAnalyticsDataMutator;
        [Inject] private PlayerIAPDataMutator playerIAPDataMutator;

        //Bookkeeping data
        [Inject] private BookKeepingPlayerData bookKeepingPlayerData;
        [Inject] private BookKeepingDecorationData bookKeepingDecorationData;
        [Inject] private BookKeepingQuestData bookKeepingQuestData;
        [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;
        [Inject] private BookKeepingMatchThreeAnalyticsData bookKeepingMatchThreeAnalyticsData;
        [Inject] private BookKeepingTutorialData bookKeepingTutorialData;
        [Inject] private BookKeepingIAPData bookKeepingIAPData;
        [Inject] private BookKeepingAdsData bookKeepingAdsData;
        [Inject] private BookKeepingAnalyticsData bookKeepingAnalyticsData;
        [Inject] private BookKeepingMiscData bookKeepingMiscData;
        [Inject] private BookKeepingLoadData bookKeepingLoadData;
        [Inject] private BookKeepingRewardData bookKeepingRewardData;

        /// <summary>
        /// The session counter is bumped before the dictionary is built. This is the only trigger
        /// shown that changes sessionCount, which CreateAnalyticsEvent reads, so the event reports
        /// the incremented value.
        /// </summary>
        public void Trigger_UserIdentifier() {
            playerAnalyticsDataMutator.AddSessionCount(1);

            // CreateAnalyticsEvent reads sessionCount into a local but does not add it to the
            // dictionary, so this event carries only the common fields.
            var analyticsParams = CreateAnalyticsEvent();
            SendCustomEvent("userIdentifier", analyticsParams);
        }

        /// <summary>
        /// Bumps playId first, so the playID field in this startPlay event and in every later event
        /// of the same play share the new number. If playId was 4, this event and the following
        /// endPlay both report 5.
        /// </summary>
        public void Trigger_StartPlay() {
            playerAnalyticsDataMutator.AddPlayId(1);

            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);
            analyticsParams.Add("musicianWizard", bookKeepingMatchThreeAnalyticsData.activeMusicianWizardBoosterCount);
            analyticsParams.Add("clown", bookKeepingMatchThreeAnalyticsData.activeClownBoosterCount);
            analyticsParams.Add("doubleArcher", bookKeepingMatchThreeAnalyticsData.activeDoubleArcherBoosterCount);
            // The goal count comes from the live match data, while the level name and move count
            // come from the analytics bookkeeping for the match.
            analyticsParams.Add("Goal", bookKeepingMatchThreeData.GetGoalLeftCount());
            analyticsParams.Add("Move", bookKeepingMatchThreeAnalyticsData.currentLevelMove);
            // Indexes the first goal progress directly, so the match must already have at least
            // one goal set up when this runs; an empty list throws before anything is sent.
            analyticsParams.Add("GoalType", bookKeepingMatchThreeData.goalProgresses[0].goal.dataTarget.name.ToString());
            // Lets events from a live-ops match be told apart from regular play.
            analyticsParams.Add("liveopsName", bookKeepingAnalyticsData.GetCurrentMatchThreeLiveOpsName());

            SendCustomEvent("startPlay", analyticsParams);
        }

        /// <summary>
        /// Sends end-of-match details gathered during play. Unlike Trigger_StartPlay it does not
        /// touch playId, so startPlay and endPlay for the same match carry the same playID.
        /// </summary>
        public void Trigger_EndPlay() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);
            analyticsParams.Add("limitUsed", bookKeepingMatchThreeAnalyticsData.numberOfLimitUsed);
            // Enum values are sent as their names through ToString, so renaming an enum member
            // changes the reported value.
            analyticsParams.Add("endResult", bookKeepingMatchThreeAnalyticsData.analyticsEndResult.ToString());
            analyticsParams.Add("durationPlay", bookKeepingMatchThreeAnalyticsData.playDuration);
            analyticsParams.Add("limitLeft", bookKeepingMatchThreeAnalyticsData.limitLeftWhenPlayerQuit);
            analyticsParams.Add("playMode", bookKeepingMatchThreeAnalyticsData.playMode.ToString());
            analyticsParams.Add("coinGet", bookKeepingMatchThreeAnalyticsData.coinGetCount);
            analyticsParams.Add("addMove", bookKeepingMatchThreeAnalyticsData.buyExtraMoveCount);
            analyticsParams.Add("rushDuration", bookKeepingMatchThreeAnalyticsData.sugarRushDuration);
            analyticsParams.Add("reshuffleCountPerPlay", bookKeepingMatchThreeAnalyticsData.reshuffleCount);
            analyticsParams.Add("goalLeft", bookKeepingMatchThreeAnalyticsData.goalLeftPercentage);
            analyticsParams.Add("goalRemaining", bookKeepingMatchThreeAnalyticsData.goalRemaining);
            analyticsParams.Add("objectDestroyed", bookKeepingMatchThreeAnalyticsData.specialPieceExplodedCount);
            analyticsParams.Add("noPlayOnDuration", bookKeepingMatchThreeAnalyticsData.noPlayOnDuration);
            // The win-streak key is worked out by the bookkeeping object from the same end result
            // sent as endResult, so the two fields always come from one value.
            analyticsParams.Add("winKey", bookKeepingAnalyticsData.GetWinStreakKey(bookKeepingMatchThreeAnalyticsData.analyticsEndResult));
            analyticsParams.Add("isSugarRushSkip", bookKeepingMatchThreeAnalyticsData.isSugarRushSkipped.ToString());
            int lvClear = (int)playerStateData.playerGownWinLevelCount.Value;
            if (bookKeepingLoadData.IsWinLevelRewardExists) {
                lvClear = (int)playerStateData.playerGownWinLevelCount.Value;
            }

            // Reports the player's level-win count as an int cast from the stored value.
            analyticsParams.Add("lvCleared", lvClear);

            SendCustomEvent("endPlay", analyticsParams);
        }

        public void Trigger_MaxLevelReached() {
            var analyticsParams = CreateAnalyticsEvent();
            // Uses the last level the player played, from persisted analytics data, not the match
            // bookkeeping.
            analyticsParams.Add("levelID", playerAnalyticsData.lastLevelPlayedName.Value.ToString());

            SendCustomEvent("maxLevelReached", analyticsParams);
        }

        /// <summary>
        /// Reports how many bombs of one type are available on the current level; the bomb type
        /// goes out as its enum name.
        /// </summary>
        public void Trigger_BombAvailable(AnalyticsConst.BombType bombType, int count) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);
            analyticsParams.Add("bombID", bombType.ToString());
            analyticsParams.Add("bombCount", count);

            SendCustomEvent("bombAvailable", analyticsParams);
        }

        /// <summary>
        /// Same fields as Trigger_BombAvailable, sent under the bombUsed event name.
        /// </summary>
        public void Trigger_BombUsed(AnalyticsConst.BombType bombType, int count) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);
            analyticsParams.Add("bombID", bombType.ToString());
            analyticsParams.Add("bombCount", count);

            SendCustomEvent("bombUsed", analyticsParams);
        }

        public void Trigger_ShovelUsed() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);

            SendCustomEvent("shovelUsed", analyticsParams);
        }

        /// <summary>
        /// Reports the stripe shovel booster under the event name magicScepterUsed.
        /// </summary>
        public void Trigger_ShovelStripeUsed() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);

            SendCustomEvent("magicScepterUsed", analyticsParams);
        }

        /// <summary>
        /// Reports the area shovel booster under the event name magicUrnUsed.
        /// </summary>
        public void Trigger_ShovelAreaUsed() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);

            SendCustomEvent("magicUrnUsed", analyticsParams);
        }

        public void Trigger_ShovelBought() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);

            SendCustomEvent("shovelBought", analyticsParams);
        }

        /// <summary>
        /// Purchase counterpart of Trigger_ShovelStripeUsed, sent as magicScepterBought.
        /// </summary>
        public void Trigger_ShovelStripeBought() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);

            SendCustomEvent("magicScepterBought", analyticsParams);
        }

        /// <summary>
        /// Purchase counterpart of Trigger_ShovelAreaUsed, sent as magicUrnBought.
        /// </summary>
        public void Trigger_ShovelAreaBought() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);

            SendCustomEvent("magicUrnBought", analyticsParams);
        }

        /// <summary>
        /// Bumps the quest finish count first, so the questID common field already counts the quest
        /// being reported.
        /// </summary>
        public void Trigger_QuestPlay() {
            playerAnalyticsDataMutator.AddQuestFinishCount(1);

            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("area", bookKeepingQuestData.finishedQuest.Area);
            analyticsParams.Add("day", bookKeepingQuestData.finishedQuest.Day);
            analyticsParams.Add("questNumber", bookKeepingQuestData.finishedQuest.QuestNumber);
            analyticsParams.Add("questName", bookKeepingQuestData.finishedQuest.QuestName);
            // The decoration index comes from the decoration bookkeeping, not from the finished
            // quest, so the decoration change for this quest must be recorded before this trigger
            // runs.
            analyticsParams.Add("decoration", bookKeepingDecorationData.changeDecorationData.pickedDecorationIndex);
            analyticsParams.Add("starDust", bookKeepingQuestData.finishedQuest.StarDust);
            analyticsParams.Add("waitingTime", bookKeepingQuestData.finishedQuest.WaitingTime);
            analyticsParams.Add("step", bookKeepingQuestData.finishedQuest.Step);
            analyticsParams.Add("levelID", playerAnalyticsData.lastLevelPlayedName.Value.ToString());
            analyticsParams.Add("coinUsed", bookKeepingQuestData.finishedQuest.CoinUsed);

            SendCustomEvent("questPlay", analyticsParams);
        }

        /// <summary>
        /// Amount and purpose of the latest coin spend, taken from player bookkeeping.
        /// </summary>
        public void Trigger_CoinUsage() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("coinUsed", bookKeepingPlayerData.coin_coinSpentCount);
            analyticsParams.Add("coinFor", bookKeepingPlayerData.coin_usageGoal.ToString());

            SendCustomEvent("coinUsage", analyticsParams);
        }

        /// <summary>
        /// Amount and source of the latest coin gain, taken from player bookkeeping.
        /// </summary>
        public void Trigger_CoinGet() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("coinGet", bookKeepingPlayerData.coin_coinGotCount);
            analyticsParams.Add("coinFrom", bookKeepingPlayerData.coin_source.ToString());

            SendCustomEvent("coinGet", analyticsParams);
        }

        /// <summary>
        /// Bumps the IAP counter before building the dictionary, so iapID in this event is the
        /// number of this purchase. For example, a first purchase reports iapID 1.
        /// </summary>
        public void Trigger_InAppPurchase() {
            playerAnalyticsDataMutator.AddIAPCount(1);

            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("bundleID", bookKeepingIAPData.iap_bundleID);
            analyticsParams.Add("levelID", playerAnalyticsData.lastLevelPlayedName.Value.ToString());
            analyticsParams.Add("source", bookKeepingIAPData.iap_source.ToString());
            // Offer details are added only when an offer is currently loaded; otherwise fallback
            // values keep the same three keys present in every inAppPurchase event.
            if (bookKeepingLoadData.currentIAPOffer.Value != null) {
                analyticsParams.Add("iapScheduleId", bookKeepingLoadData.currentIAPOffer.Value.ID.ToString());
                // ONLINE bundles are reported as REMOTE; every other bundle type counts as LOCAL.
                if (bookKeepingLoadData.currentIAPOffer.Value.offerBundleType == OfferBundleTypes.ONLINE) {
                    analyticsParams.Add("dataSource", AnalyticsConst.IAPDataSource.REMOTE.ToString());
                } else {
                    analyticsParams.Add("dataSource", AnalyticsConst.IAPDataSource.LOCAL.ToString());
                }

                // Remaining offer time is rounded to whole seconds. For example, 90.6 seconds
                // becomes 91, and 90.4 seconds becomes 90.
                analyticsParams.Add("remainingTime"
                    , (int)Math.Round(playerIAPDataMutator.IapOfferBundle_GetRemainingTimeSpan(bookKeepingLoadData.currentIAPOffer.Value).TotalSeconds));
            } else {
                // With no current offer, the event sends an empty schedule id, LOCAL as the source
                // and zero remaining time.
                analyticsParams.Add("iapScheduleId", string.Empty);
                analyticsParams.Add("dataSource", AnalyticsConst.IAPDataSource.LOCAL.ToString());
                analyticsParams.Add("remainingTime", 0);
            }

            SendCustomEvent("inAppPurchase", analyticsParams);
        }

        public void Trigger_UpdateDecoration() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("area", bookKeepingDecorationData.changeDecorationData.Area);
            analyticsParams.Add("day", bookKeepingDecorationData.changeDecorationData.Day);
            analyticsParams.Add("questNumber", bookKeepingDecorationData.changeDecorationData.QuestNumber);
            // The questName field is filled from the decoration record's quest id.
            analyticsParams.Add("questName", bookKeepingDecorationData.changeDecorationData.questId);
            analyticsParams.Add("decoration", bookKeepingDecorationData.changeDecorationData.pickedDecorationIndex);
            analyticsParams.Add("coinUsed", bookKeepingDecorationData.changeDecorationData.coinUsed);

            SendCustomEvent("updateDecoration", analyticsParams);
        }

        public void Trigger_TutorialStart() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("tutorialID", bookKeepingTutorialData.tutorial_currentTutorialID);

            SendCustomEvent("tutorial_start", analyticsParams);
        }

        /// <summary>
        /// Sends tutorial_finish at most once per tutorial ID. The persisted flag is checked first
        /// and set only after the send, so a repeat call for the same ID does nothing.
        /// </summary>
        public void Trigger_TutorialFinish() {
            if (!playerDataManager.Tutorial_IsTutorialFinishTriggered(bookKeepingTutorialData.tutorial_finishedTutorialID)) {
                var analyticsParams = CreateAnalyticsEvent();
                analyticsParams.Add("tutorialID", bookKeepingTutorialData.tutorial_finishedTutorialID);
                analyticsParams.Add("result", bookKeepingTutorialData.tutorial_result.ToString());

                SendCustomEvent("tutorial_finish", analyticsParams);
                playerDataManager.Tutorial_SetTutorialFinishTriggered(bookKeepingTutorialData.tutorial_finishedTutorialID, true);
            }
        }

        public void Trigger_IncentAds() {
            var analyticsParams = CreateAnalyticsEvent();

            // Only the coin sources and LIFE_WIDGET add a coinGet field, with LIFE_WIDGET sending
            // 0. Any other source sends the event without coinGet.
            switch (bookKeepingAdsData.incentAds_source) {
                case AnalyticsConst.IncentAdsSource.COIN_WIDGET:
                case AnalyticsConst.IncentAdsSource.MORE_COIN:
                    analyticsParams.Add("coinGet", bookKeepingAdsData.incentAds_coinGet);
                    break;
                case AnalyticsConst.IncentAdsSource.LIFE_WIDGET:
                    analyticsParams.Add("coinGet", 0);
                    break;
            }
            analyticsParams.Add("source", bookKeepingAdsData.incentAds_source.ToString());

            // The same dictionary is sent under two names, so the signal fires twice, once with
            // incentAds and once with showAds.
            SendCustomEvent("incentAds", analyticsParams);
            SendCustomEvent("showAds", analyticsParams);
        }

        public void Trigger_RewardDay() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("coinGet", bookKeepingMiscData.rewardDay_coinGet);
            analyticsParams.Add("clown", bookKeepingMiscData.rewardDay_clown);

            SendCustomEvent("rewardDay", analyticsParams);
        }

        public void Trigger_ForcedAds() {
            var analyticsParams = CreateAnalyticsEvent();

            // Sends only the common fields, under both forcedAds and showAds.
            SendCustomEvent("forcedAds", analyticsParams);
            SendCustomEvent("showAds", analyticsParams);
        }

        public void Trigger_FirstCutSceneStart() {
            var analyticsParams = CreateAnalyticsEvent();

            SendCustomEvent("firstCutScene_start", analyticsParams);
        }

        /// <summary>
        /// The skip flag is sent as a bool here, unlike Trigger_DialogueFinish, which sends it as
        /// text.
        /// </summary>
        public void Trigger_FirstCutSceneEnd(bool isSkipped) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("isSkipped", isSkipped);

            SendCustomEvent("firstCutScene_end", analyticsParams);
        }

        public void Trigger_FirstDialogue() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("isSkipped", bookKeepingMiscData.firstDialogue_isSkipped);

            SendCustomEvent("firstDialogue", analyticsParams);
        }

        public void Trigger_RefillLive() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("liveAdd", bookKeepingPlayerData.refillLive_liveAdd);

            SendCustomEvent("refillLive", analyticsParams);
        }

        /// <summary>
        /// Uses the same offer lookup and source mapping as Trigger_InAppPurchase but sends no
        /// remaining time.
        /// </summary>
        public void Trigger_IAPOffer() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("type", bookKeepingIAPData.iapOffer_iapOfferType.ToString());
            analyticsParams.Add("bundleID", bookKeepingIAPData.iapOffer_bundleID.ToString());
            analyticsParams.Add("levelID", playerAnalyticsData.lastLevelPlayedName.Value.ToString());
            if (bookKeepingLoadData.currentIAPOffer.Value != null) {
                analyticsParams.Add("iapScheduleId", bookKeepingLoadData.currentIAPOffer.Value.ID.ToString());                

                if (bookKeepingLoadData.currentIAPOffer.Value.offerBundleType == OfferBundleTypes.ONLINE) {
                    analyticsParams.Add("dataSource", AnalyticsConst.IAPDataSource.REMOTE.ToString());
                }
                else {
                    analyticsParams.Add("dataSource", AnalyticsConst.IAPDataSource.LOCAL.ToString());
                }
            } else {
                analyticsParams.Add("iapScheduleId", string.Empty);
                analyticsParams.Add("dataSource", AnalyticsConst.IAPDataSource.LOCAL.ToString());
            }
            

            SendCustomEvent("iapOffer", analyticsParams);
        }

        public void Trigger_ClickLog() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("pageId", bookKeepingMiscData.clickLog_pageId.ToString());
            analyticsParams.Add("source", bookKeepingMiscData.clickLog_source.ToString());

            SendCustomEvent("clickLog", analyticsParams);
        }

        public void Trigger_AnnouncementStart() {
            // Both the announcement holder and its value must be set; otherwise nothing is sent,
            // and the signal does not fire.
            if (bookKeepingLoadData.currentAnnouncement != null && bookKeepingLoadData.currentAnnouncement.Value != null) {
                var analyticsParams = CreateAnalyticsEvent();
                analyticsParams.Add("announcementId", bookKeepingLoadData.currentAnnouncement.Value.GetId());

                SendCustomEvent("announcement_start", analyticsParams);
            }
        }

        /// <summary>
        /// Same guard as Trigger_AnnouncementStart, so a click with no loaded announcement is not
        /// reported.
        /// </summary>
        public void Trigger_AnnouncementClicked() {
            if (bookKeepingLoadData.currentAnnouncement != null && bookKeepingLoadData.currentAnnouncement.Value != null) {
                var analyticsParams = CreateAnalyticsEvent();
                analyticsParams.Add("announcementId", bookKeepingLoadData.currentAnnouncement.Value.GetId());

                SendCustomEvent("announcement_clicked", analyticsParams);
            }
        }

        /// <summary>
        /// The level number becomes part of the event name rather than a parameter. Level 5, for
        /// example, is sent as finishLevel5, so every level is a separate event name.
        /// </summary>
        public void Trigger_FinishLevel(int level) {
            var analyticsParams = CreateAnalyticsEvent();

            SendCustomEvent("finishLevel" + level, analyticsParams);
        }

        public void Trigger_DialogueFinish() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("dialogueId", bookKeepingMiscData.dialogueQuestId);
            // The bool is sent as upper-case text, so true goes out as TRUE and false as FALSE.
            analyticsParams.Add("isSkipped", bookKeepingMiscData.dialogue_isSkipped.ToString().ToUpper());

            SendCustomEvent("dialogue_finish", analyticsParams);
        }

        /// <summary>
        /// Sends the reward id stored in reward bookkeeping under the event name claimRewards.
        /// </summary>
        public void Trigger_ClaimAnnouncementRewards() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("rewardId", bookKeepingRewardData.dailyRewardId);

            SendCustomEvent("claimRewards", analyticsParams);
        }

        /// <summary>
        /// Reward type, amount and day come from the arguments rather than bookkeeping, so the
        /// caller supplies them directly.
        /// </summary>
        public void Trigger_DailyRewards(IAPPrizeType rewardType, int amount, int day) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("rewardName", rewardType.ToString());
            analyticsParams.Add("rewardAmount", amount);
            analyticsParams.Add("day", day);

            SendCustomEvent("dailyRewards", analyticsParams);
        }

        public void Trigger_InitialLoadingStart() {
            var analyticsParams = CreateAnalyticsEvent();

            SendCustomEvent("loadingStart", analyticsParams);
        }

        public void Trigger_InitialLoadingFinish() {
            var analyticsParams = CreateAnalyticsEvent();

            SendCustomEvent("loadingFinish", analyticsParams);
        }

        public void Trigger_SplashPlayButton() {
            var analyticsParams = CreateAnalyticsEvent();

            SendCustomEvent("playButton", analyticsParams);
        }

        public void Trigger_FirstDialogueStart() {
            var analyticsParams = CreateAnalyticsEvent();

            SendCustomEvent("firstDialogueStart", analyticsParams);
        }

        /// <summary>
        /// Reports the result of a booster advice offer on the current level, with the offer result
        /// and booster id sent as enum names.
        /// </summary>
        public void Trigger_BoosterAdvice() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);
            analyticsParams.Add("result", bookKeepingMatchThreeAnalyticsData.adviceOfferType.ToString());
            analyticsParams.Add("boosterId", bookKeepingMatchThreeAnalyticsData.adviceBoosterId.ToString());

            SendCustomEvent("boosterAdvice", analyticsParams);
        }

        public void Trigger_LevelCheckStart() {
            var analyticsParams = CreateAnalyticsEvent();

            SendCustomEvent("levelCheckStart", analyticsParams);
        }

        /// <summary>
        /// Sends the level update check, result and condition values as text from the analytics
        /// bookkeeping.
        /// </summary>
        public void Trigger_LevelCheckResult() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelUpdate", bookKeepingAnalyticsData.levelUpdateCheck.ToString());

            SendCustomEvent("levelCheckResult", analyticsParams);
        }

        public void Trigger_LevelUpdateResult() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelUpdateResult", bookKeepingAnalyticsData.levelUpdateResult.ToString());

            SendCustomEvent("levelUpdateResult", analyticsParams);
        }

        public void Trigger_RetryLevelUpdate() {
            var analyticsParams = CreateAnalyticsEvent();

            SendCustomEvent("retryLevelUpdate", analyticsParams);
        }

        public void Trigger_PeriodicMilestone() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("milestoneID", bookKeepingMatchThreeAnalyticsData.currentMilestone);

            SendCustomEvent("periodicMilestone", analyticsParams);
        }

        public void Trigger_BoosterGet() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("boosterID", bookKeepingAnalyticsData.boosterID.ToString());
            analyticsParams.Add("boosterFrom", bookKeepingAnalyticsData.boosterFrom.ToString());
            analyticsParams.Add("boosterAmount", bookKeepingAnalyticsData.boosterAmount);

            SendCustomEvent("boosterGet", analyticsParams);
        }

        public void Trigger_LevelUpdateCondition() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelUpdateCondition", bookKeepingAnalyticsData.levelUpdateCondition.ToString());

            SendCustomEvent("levelUpdateCondition", analyticsParams);
        }

        /// <summary>
        /// Periodic level-check events mirror the level update events above and read their own
        /// periodic fields from the same bookkeeping object.
        /// </summary>
        public void Trigger_PeriodicLevelCheck() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("source", bookKeepingAnalyticsData.periodicLevelCheckSource.ToString());

            SendCustomEvent("periodicLevelCheck", analyticsParams);
        }

        public void Trigger_PeriodicLevelCheckResult() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("result", bookKeepingAnalyticsData.periodicLevelCheckResult.ToString());

            SendCustomEvent("periodicLevelCheckResult", analyticsParams);
        }

        public void Trigger_PeriodicUpdateCondition() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelUpdateCondition", bookKeepingAnalyticsData.periodicLevelUpdateCondition.ToString());

            SendCustomEvent("periodicUpdateCondition", analyticsParams);
        }
        public void Trigger_ConfigCheckResult() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("result", bookKeepingAnalyticsData.configCheckResult.ToString());

            SendCustomEvent("configCheckResult", analyticsParams);
        }

        /// <summary>
        /// The choice comes from the argument, while the play-on and lose counts are read from the
        /// live match data.
        /// </summary>
        public void Trigger_PlayOnSelection(AnalyticsConst.PlayOnSelection selection) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("playOnType", selection.ToString());
            analyticsParams.Add("playOnCount", bookKeepingMatchThreeData.playOnCount);
            analyticsParams.Add("loseCount", bookKeepingMatchThreeData.loseCount);

            SendCustomEvent("playOn", analyticsParams);
        }

        public void Trigger_PlayOnRVOffer() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName.ToString());

            SendCustomEvent("playOnRVoffer", analyticsParams);
        }

        public void Trigger_LoadingSceneStart() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("sceneFrom", bookKeepingAnalyticsData.sceneOriginName.ToString());
            analyticsParams.Add("sceneTo", bookKeepingAnalyticsData.sceneTargetName.ToString());

            SendCustomEvent("loadingSceneStart", analyticsParams);
        }

        /// <summary>
        /// The load time is sent as a string, not a number, and shares sceneFrom and sceneTo with
        /// the matching start event.
        /// </summary>
        public void Trigger_LoadingSceneFinish() {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("sceneFrom", bookKeepingAnalyticsData.sceneOriginName.ToString());
            analyticsParams.Add("sceneTo", bookKeepingAnalyticsData.sceneTargetName.ToString());
            analyticsParams.Add("loadTime", bookKeepingAnalyticsData.sceneLoadTime.ToString());

            SendCustomEvent("loadingSceneFinish", analyticsParams);
        }

        /// <summary>
        /// ToString is called on key, so key must not be null, or the call throws before anything
        /// is sent.
        /// </summary>
        public void Trigger_SaveLoadFail(string key, AnalyticsConst.SaveLoadType saveLoadType) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("saveload", saveLoadType.ToString());
            analyticsParams.Add("key", key.ToString());

            SendCustomEvent("saveloadfail", analyticsParams);
        }

        public void Trigger_SaveDataCorrupt(string key) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("key", key.ToString());

            SendCustomEvent("saveDataCorrupt", analyticsParams);
        }

        /// <summary>
        /// Sends the flag under an isRV parameter in an event of the same name.
        /// </summary>
        public void Trigger_IsUsingRv(bool isTrue) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("isRV", isTrue);

            SendCustomEvent("isRV", analyticsParams);
        }

        /// <summary>
        /// Reports the reward given for a watched rewarded video on the current level, sent under
        /// the event name rvAds.
        /// </summary>
        public void Trigger_BoosterRvWatchSuccessful(AnalyticsConst.BoosterRvRewardType rewardType) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);
            analyticsParams.Add("rvReward", rewardType.ToString());

            SendCustomEvent("rvAds", analyticsParams);
        }

        /// <summary>
        /// Send and receive social events use different count keys, so the two can be told apart
        /// even with the same socialEventType.
        /// </summary>
        public void Trigger_SendSocialEvent(AnalyticsConst.SocialEventType eventType, int count) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("socialEventType", eventType.ToString());
            analyticsParams.Add("sendSocialEventCount", count);

            SendCustomEvent("sendSocialEvent", analyticsParams);
        }

        public void Trigger_ReceiveSocialEvent(AnalyticsConst.SocialEventType eventType, int count) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("socialEventType", eventType.ToString());
            analyticsParams.Add("receivedSocialEventCount", count);

            SendCustomEvent("receiveSocialEvent", analyticsParams);
        }

        public void Trigger_ClaimLife(int count) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("claimLifeCount", count);

            SendCustomEvent("claimLife", analyticsParams);
        }

        /// <summary>
        /// Reward details come from the arguments; only the level name is read from match
        /// bookkeeping.
        /// </summary>
        public void Trigger_CoinDeal(string dealName, IAPPrizeType rewardType, int amount) {
            var analyticsParams = CreateAnalyticsEvent();
            analyticsParams.Add("levelID", bookKeepingMatchThreeAnalyticsData.currentLevelName);
            analyticsParams.Add("dealName", dealName);
            analyticsParams.Add("rewardName", rewardType.ToString());
            analyticsParams.Add("rewardAmount", amount);

            SendCustomEvent("coinDeal", analyticsParams);
        }

        /// <summary>
        /// Every trigger ends here. The module gets the full dictionary first, then the signal
        /// fires with just the name, so listeners learn which event was sent but not its
        /// parameters.
        /// </summary>
        private void SendCustomEvent(string eventName, Dictionary<string, object> parameters) {
            module.SendCustomEvent(eventName, parameters);
            analyticsEventFireSignal.Fire(eventName);
        }

        /// <summary>
        /// Builds a combo id for two explosive types, independent of argument order. Equal types
        /// give DOUBLE_ plus the name. Otherwise the higher-ranked type goes first: RAINBOW, then
        /// FLYING, then AREA. For example, (FLYING, RAINBOW) and (RAINBOW, FLYING) both give
        /// RAINBOW_FLYING, and (AREA, FLYING) gives FLYING_AREA. A pair that is unequal and has
        /// none of these three types returns string.Empty.
        /// </summary>
        public string GetBombComboID(ExplosiveType type1, ExplosiveType type2) {
            string bombComboID = string.Empty;

            if (type1 == type2) {
                bombComboID = "DOUBLE_" + type1.ToString();
            } else if (type1 == ExplosiveType.RAINBOW || type2 == ExplosiveType.RAINBOW) {
                if (type1 == ExplosiveType.RAINBOW) {
                    bombComboID = type1.ToString() + "_" + type2.ToString();
                } else {
                    bombComboID = type2.ToString() + "_" + type1.ToString();
                }
            } else if (type1 == ExplosiveType.FLYING || type2 == ExplosiveType.FLYING) {
                if (type1 == ExplosiveType.FLYING) {
                    bombComboID = type1.ToString() + "_" + type2.ToString();
                } else {
                    bombComboID = type2.ToString() + "_" + type1.ToString();
                }
            } else if (type1 == ExplosiveType.AREA || type2 == ExplosiveType.AREA) {
                if (type1 == ExplosiveType.AREA) {
                    bombComboID = type1.ToString() + "_" + type2.ToString();
                } else {
                    bombComboID = type2.ToString() + "_" + type1.ToString();
                }
            }

            return bombComboID;
        }

        /// <summary>
        /// Builds the fields shared by every event. Each trigger then adds its own keys with
        /// Dictionary.Add, which throws on a duplicate key, so no trigger may reuse a key set here,
        /// such as UTC, dayCount or currCoin.
        /// </summary>
        private Dictionary<string, object> CreateAnalyticsEvent() {
            // A single UtcNow snapshot feeds both the UTC field and dayCount, so the two always
            // describe the same moment.
            var currentDatatime = DateTime.UtcNow;
            var currentUTC = DateTimeUtility.DateTime_GetCurrentUTC(currentDatatime);
            var logTime = GetCurrentLogTime();
            var dayCount = bookKeepingAnalyticsData.GetDayCount(currentDatatime);
            var sessionCount = (int)playerAnalyticsData.sessionCount.Value;
            var parameters = new Dictionary<string, object>();
            parameters.Add("UTC", currentUTC);
            parameters.Add("dayCount", dayCount);
            parameters.Add("currCoin", (int)playerStateData.coin.Value);
            parameters.Add("currDust", (int)playerStateData.star.Value);
            parameters.Add("playID", (int)playerAnalyticsData.playId.Value);
            parameters.Add("iapID", (int)playerAnalyticsData.iapCount.Value);
            parameters.Add("questID", (int)playerAnalyticsData.questFinishCount.Value);
            parameters.Add("currLives", (int)playerStateData.life.Value);
            parameters.Add("applicationEnvironment", appEnvironmentData.ENV.ToString());
            parameters.Add("configVersion", bookKeepingAnalyticsData.version.configVersion);
            parameters.Add("configTag", bookKeepingAnalyticsData.version.configTag);
            // Booster counts map booster types to reported names: STRIPE_AREA as
            // currMusicianWizard, RAINBOW as currClown and DOUBLE_FLYING as currDoubleArcher.
            parameters.Add("currShovel", playerBoosterDataMutator.GetBoosterAmount(BoosterType.SHOVEL));
            parameters.Add("currShovelStripe", playerBoosterDataMutator.GetBoosterAmount(BoosterType.SHOVEL_STRIPE));
            parameters.Add("currShovelArea", playerBoosterDataMutator.GetBoosterAmount(BoosterType.SHOVEL_AREA));
            parameters.Add("currMusicianWizard", playerBoosterDataMutator.GetBoosterAmount(BoosterType.STRIPE_AREA));
            parameters.Add("currClown", playerBoosterDataMutator.GetBoosterAmount(BoosterType.RAINBOW));
            parameters.Add("currDoubleArcher", playerBoosterDataMutator.GetBoosterAmount(BoosterType.DOUBLE_FLYING));
            parameters.Add("buildTag", appBuildIdentifier.BuildTag);
            // Login state and ids are read from the TTAuth singleton each time an event is built.
            parameters.Add("facebookLogin", TTAuth.Instance.IsFacebookLoggedIn);
            parameters.Add("facebookId", TTAuth.Instance.FacebookId);
            parameters.Add("xtralifeId", TTAuth.Instance.XtralifeId);

            // Stays -1 when there is no periodic challenge data or when no challenge has a life
            // entry.
            int currentPeriodicChallengeLives = -1;

            if (periodicChallengeSystem.periodicChallengeData != null && periodicChallengeSystem.periodicChallengeData.Count > 0) {
                // Takes the life count of the first challenge in dictionary order that has one and
                // stops there. With several active challenges, only one is reported.
                foreach(KeyValuePair<string, PeriodicChallengeActionData> data in periodicChallengeSystem.periodicChallengeData) {
                    if(lifeSystem.CurrentLife(data.Value.periodicChallengeData.configData.periodicChallengeId) != null) {
                        currentPeriodicChallengeLives = (int)lifeSystem.CurrentLife(data.Value.periodicChallengeData.configData.periodicChallengeId).Value;
                        break;
                    }
                }
            }

            parameters.Add("currPeriodicLives", currentPeriodicChallengeLives);

            return parameters;
        }

        /// <summary>
        /// Returns whole seconds since 1970-01-01, truncated by the int cast. For example, 90.7
        /// seconds past the epoch gives 90.
        /// </summary>
        private int GetCurrentLogTime() {
            var span = (DateTime.UtcNow - new DateTime(1970, 1, 1));
            var running_seconds = (int)span.TotalSeconds;

            return running_seconds;
        }
    }
}
