/*
 * Turns game events carried by Zenject signals and by two static scene-loader events into
 * analytics calls. Initialize first sends a user-identifier event and then subscribes one handler
 * per source. Dispose removes the same subscriptions. Many handlers pass straight to an
 * AnalyticsService trigger. Others first write the event's details into shared bookkeeping objects
 * and then call a trigger that takes no arguments, so the write must come first. Some state lasts
 * across calls: the systemOffer flag links successive IAP offer events, and the scene-load start
 * time links a loading start to its finish.
 */
using System;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Implements IInitializable and IDisposable, so Zenject can call Initialize after injection
    /// and Dispose on teardown when the class is bound through those interfaces. Without that
    /// binding no handler is ever subscribed.
    /// </summary>
    public class AnalyticsEventListener : IInitializable, IDisposable
    {
        /// <summary>
        /// Every field is filled by Zenject before Initialize runs. Initialize and Dispose
        /// dereference all the signals, so a missing binding leads to a null reference there.
        /// </summary>
        [Inject] AnalyticsService analyticsService;        
        [Inject] GlobalSignal.CoinGetSignal coinGetSignal;
        [Inject] GlobalSignal.CoinUseSignal coinUseSignal;
        [Inject] GlobalSignal.BoosterGetSignal boosterGetSignal;
        [Inject] GlobalSignal.BoosterBoughtSignal boosterBoughtSignal;
        /// <summary>
        /// Despite its name, this signal carries any BoosterType. OnIngameBoosterUsed reacts only
        /// to the three shovel kinds.
        /// </summary>
        [Inject] GlobalSignal.InGameBoosterUsedSignal shovelUsedSignal;
        [Inject] GlobalSignal.InGameBoosterBoughtSignal shovelBoughtSignal;
        [Inject] GlobalSignal.IAPWindowOpenedSignal iapWindowOpenedSignal;
        [Inject] GlobalSignal.TutorialStartSignal tutorialStartSignal;
        [Inject] GlobalSignal.TutorialFinishedSignal tutorialFinishedSignal;
        [Inject] GlobalSignal.IncentAdsShowSignal incentAdsShowSignal;
        [Inject] GlobalSignal.ForceAdsShowSignal forceAdsShowSignal;
        [Inject] GlobalSignal.IntroCutsceneBeginSignal introCutsceneBeginSignal;
        [Inject] GlobalSignal.IntroCutsceneFinishedSignal introCutsceneFinishedSignal;
        [Inject] GlobalSignal.RefillLiveSignal refillLiveSignal;
        [Inject] GlobalSignal.IAPOfferSignal iapOfferSignal;
        [Inject] GlobalSignal.ClickLogSignal clickLogSignal;
        [Inject] GlobalSignal.ClaimAnnouncementRewardSignal claimAnnouncementRewardSignal;
        [Inject] GlobalSignal.AnnouncementStartSignal announcementStartSignal;
        [Inject] GlobalSignal.AnnouncementClickedSignal announcementClickedSignal;
        [Inject] IAPSuccessSignal iapSuccessSignal;      
        [Inject] GlobalSignal.FirstDialogueStartSignal firstDialogueStartSignal;
        [Inject] GlobalSignal.InitialLoadingStartSignal initialLoadingStartSignal;
        [Inject] GlobalSignal.InitialLoadingFinishSignal initialLoadingFinishSignal;
        [Inject] GlobalSignal.SplashPlayButtonClickedSignal splashPlayButtonClickedSignal;
        [Inject] GlobalSignal.LevelCheckStartSignal levelCheckStartSignal;
        [Inject] GlobalSignal.LevelCheckResultSignal levelCheckResultSignal;
        [Inject] GlobalSignal.LevelUpdateResultSignal levelUpdateResultSignal;
        [Inject] GlobalSignal.LevelUpdateRetrySignal levelUpdateRetrySignal;
        [Inject] GlobalSignal.LevelUpdateConditionSignal levelUpdateConditionSignal;
        [Inject] GlobalSignal.ConfigCheckResultSignal configCheckResultSignal;
        [Inject] GlobalSignal.PlayOnRewardedAdsOfferedSignal playOnRewardedAdsOfferedSignal;
        [Inject] GlobalSignal.SaveLoadFailSignal saveLoadFailSignal;
        [Inject] GlobalSignal.SaveDataCorruptSignal saveDataCorruptSignal;
        [Inject] GlobalSignal.BoosterRewardedAdsWatchSuccessfulSignal boosterRvWatchSuccessfulSignal;
        [Inject] GlobalSignal.ClaimDailyRewardSignal claimDailyRewardSignal;
        [Inject] GlobalSignal.PurchaseDailyDealSignal purchaseDailyDealSignal;
        [Inject] GlobalSignal.SendSocialEventSignal sendSocialEventSignal;
        [Inject] GlobalSignal.ReceiveSocialEventSignal receiveSocialEventSignal;
        [Inject] GlobalSignal.ClaimLifeSignal claimLifeSignal;

        [Inject] PeriodicChallengeSignal.PeriodicLevelCheckSignal periodicLevelCheckSignal;
        [Inject] PeriodicChallengeSignal.PeriodicLevelCheckResultSignal periodicLevelCheckResultSignal;
        [Inject] PeriodicChallengeSignal.PeriodicLevelUpdateConditionSignal periodicLevelUpdateSignal;

        /// <summary>
        /// These bookkeeping objects hold the details of an event. Handlers set them just before
        /// calling a trigger that has no parameters, and values left in them stay until they are
        /// next overwritten.
        /// </summary>
        [Inject] BookKeepingPlayerData bookKeepingPlayerData;
        [Inject] BookKeepingTutorialData bookKeepingTutorialData;
        [Inject] BookKeepingIAPData bookKeepingIAPData;
        [Inject] BookKeepingAdsData bookKeepingAdsData;
        [Inject] BookKeepingMiscData bookKeepingMiscData;
        [Inject] BookKeepingAnalyticsData bookKeepingAnalyticsData;
        [Inject] BookKeepingDailyRewardData bookKeepingDailyRewardData;

        public void Initialize()
        {
            // Sent before any Listen call, so the identifier event comes before any event from a
            // handler in this class.
            analyticsService.Trigger_UserIdentifier();

            // Each Listen here has a matching Unlisten in Dispose. A new signal needs both lines,
            // or its handler stays attached after disposal.
            coinGetSignal.Listen(OnCoinGet);
            coinUseSignal.Listen(OnCoinUsed);
            boosterGetSignal.Listen(OnBoosterGet);
            boosterBoughtSignal.Listen(OnBoosterBought);
            shovelUsedSignal.Listen(OnIngameBoosterUsed);
            shovelBoughtSignal.Listen(OnInGameBoosterBought);
            iapWindowOpenedSignal.Listen(OnIAPWindowOpened);
            iapSuccessSignal.Listen(OnIAPSuccess);
            tutorialStartSignal.Listen(OnTutorialStart);
            tutorialFinishedSignal.Listen(OnTutorialFinished);
            incentAdsShowSignal.Listen(OnIncentAdsShown);
            forceAdsShowSignal.Listen(OnForceAdsShown);
            introCutsceneBeginSignal.Listen(OnIntroCutsceneBegin);
            introCutsceneFinishedSignal.Listen(OnIntroCutsceneFinished);
            refillLiveSignal.Listen(OnRefillLive);
            iapOfferSignal.Listen(OnIAPOffer);
            clickLogSignal.Listen(OnClickLog);
            claimAnnouncementRewardSignal.Listen(OnClaimAnnouncementReward);
            announcementStartSignal.Listen(OnAnnouncementStart);
            announcementClickedSignal.Listen(OnAnnouncementClicked);
            firstDialogueStartSignal.Listen(OnFirstDialogueStart);
            initialLoadingStartSignal.Listen(OnInitialLoadingStart);
            initialLoadingFinishSignal.Listen(OnInitialLoadingFinish);
            splashPlayButtonClickedSignal.Listen(OnSplashPlayButtonClicked);
            levelCheckStartSignal.Listen(OnLevelCheckStart);
            levelCheckResultSignal.Listen(OnLevelCheckResult);
            levelUpdateResultSignal.Listen(OnLevelUpdateResult);
            levelUpdateRetrySignal.Listen(OnRetryLevelUpdate);
            levelUpdateConditionSignal.Listen(OnLevelUpdateCondition);
            periodicLevelCheckSignal.Listen(OnPeriodicLevelCheck);
            periodicLevelCheckResultSignal.Listen(OnPeriodicLevelCheckResult);
            periodicLevelUpdateSignal.Listen(OnPeriodicUpdateCondition);
            configCheckResultSignal.Listen(OnConfigCheckResult);
            saveLoadFailSignal.Listen(OnSaveLoadFail);
            saveDataCorruptSignal.Listen(OnSaveDataCorrupt);
            claimDailyRewardSignal.Listen(OnClaimDailyReward);
            purchaseDailyDealSignal.Listen(OnPurchaseDailyDeal);
            playOnRewardedAdsOfferedSignal.Listen(OnPlayOnRewardedAdsOffered);
            boosterRvWatchSuccessfulSignal.Listen(OnBoosterRvWatchSuccessful);
            sendSocialEventSignal.Listen(OnSendSocialEvent);
            receiveSocialEventSignal.Listen(OnReceiveSocialEvent);
            claimLifeSignal.Listen(OnClaimLife);
            // These are static events, so they hold a reference to this instance. Without the
            // matching -= in Dispose, a disposed listener would keep reporting scene loads.
            SceneLoaderWrapper.eventOnLoadingStart += SceneLoaderWrapper_eventOnLoadingStart;
            SceneLoaderWrapper.eventOnLoadingFinish += SceneLoaderWrapper_eventOnLoadingFinish;
        }

        public void Dispose()
        {
            // An exception from any Unlisten is only logged. The calls after the failing one,
            // including the static event removals, are then skipped.
            try
            {
                coinGetSignal.Unlisten(OnCoinGet);
                coinUseSignal.Unlisten(OnCoinUsed);
                boosterGetSignal.Unlisten(OnBoosterGet);
                boosterBoughtSignal.Unlisten(OnBoosterBought);
                shovelUsedSignal.Unlisten(OnIngameBoosterUsed);
                shovelBoughtSignal.Unlisten(OnInGameBoosterBought);
                iapWindowOpenedSignal.Unlisten(OnIAPWindowOpened);
                iapSuccessSignal.Unlisten(OnIAPSuccess);
                tutorialStartSignal.Unlisten(OnTutorialStart);
                tutorialFinishedSignal.Unlisten(OnTutorialFinished);
                incentAdsShowSignal.Unlisten(OnIncentAdsShown);
                forceAdsShowSignal.Unlisten(OnForceAdsShown);
                introCutsceneBeginSignal.Unlisten(OnIntroCutsceneBegin);
                introCutsceneFinishedSignal.Unlisten(OnIntroCutsceneFinished);
                refillLiveSignal.Unlisten(OnRefillLive);
                iapOfferSignal.Unlisten(OnIAPOffer);
                clickLogSignal.Unlisten(OnClickLog);
                claimAnnouncementRewardSignal.Unlisten(OnClaimAnnouncementReward);
                announcementStartSignal.Unlisten(OnAnnouncementStart);
                announcementClickedSignal.Unlisten(OnAnnouncementClicked);
                firstDialogueStartSignal.Unlisten(OnFirstDialogueStart);
                initialLoadingStartSignal.Unlisten(OnInitialLoadingStart);
                initialLoadingFinishSignal.Unlisten(OnInitialLoadingFinish);
                splashPlayButtonClickedSignal.Unlisten(OnSplashPlayButtonClicked);
                levelCheckStartSignal.Unlisten(OnLevelCheckStart);
                levelCheckResultSignal.Unlisten(OnLevelCheckResult);
                levelUpdateResultSignal.Unlisten(OnLevelUpdateResult);
                levelUpdateRetrySignal.Unlisten(OnRetryLevelUpdate);
                levelUpdateConditionSignal.Unlisten(OnLevelUpdateCondition);
                periodicLevelCheckSignal.Unlisten(OnPeriodicLevelCheck);
                periodicLevelCheckResultSignal.Unlisten(OnPeriodicLevelCheckResult);
                periodicLevelUpdateSignal.Unlisten(OnPeriodicUpdateCondition);
                configCheckResultSignal.Unlisten(OnConfigCheckResult);
                saveLoadFailSignal.Unlisten(OnSaveLoadFail);
                saveDataCorruptSignal.Unlisten(OnSaveDataCorrupt);
                claimDailyRewardSignal.Unlisten(OnClaimDailyReward);
                purchaseDailyDealSignal.Unlisten(OnPurchaseDailyDeal);
                playOnRewardedAdsOfferedSignal.Unlisten(OnPlayOnRewardedAdsOffered);
                boosterRvWatchSuccessfulSignal.Unlisten(OnBoosterRvWatchSuccessful);
                sendSocialEventSignal.Unlisten(OnSendSocialEvent);
                receiveSocialEventSignal.Unlisten(OnReceiveSocialEvent);
                claimLifeSignal.Unlisten(OnClaimLife);

                SceneLoaderWrapper.eventOnLoadingStart -= SceneLoaderWrapper_eventOnLoadingStart;
                SceneLoaderWrapper.eventOnLoadingFinish -= SceneLoaderWrapper_eventOnLoadingFinish;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Dispose Analytics Event Listener Exception: {0}", e.Message);
            }
        }

        void OnCoinGet(int coinGet, AnalyticsConst.CoinSource coinSource)
        {
            // Zero and negative amounts are dropped without recording anything.
            if (coinGet <= 0)
                return;

            bookKeepingPlayerData.SetCoinGet(coinGet, coinSource);
            analyticsService.Trigger_CoinGet();
        }

        void OnCoinUsed(int coinUsed, AnalyticsConst.CoinUsageGoal usageGoal)
        {
            // A zero-cost ADD_MOVE is reported as a "FREE_CONTINUE" tutorial that starts and
            // finishes with YES. Both fires also reach this class's own OnTutorialStart and
            // OnTutorialFinished. The zero check below then returns, so no coin usage is recorded.
            if (coinUsed == 0 && usageGoal == AnalyticsConst.CoinUsageGoal.ADD_MOVE)
            {
                tutorialStartSignal.Fire("FREE_CONTINUE");
                tutorialFinishedSignal.Fire("FREE_CONTINUE", AnalyticsConst.TutorialResult.YES);
            }

            // Only exactly zero is skipped here. Unlike OnCoinGet, a negative amount is still
            // recorded and reported.
            if (coinUsed == 0)
                return;

            bookKeepingPlayerData.SetCoinUsed(coinUsed, usageGoal);
            analyticsService.Trigger_CoinUsage();
        }

        void OnBoosterGet(BoosterType boosterType, int amount)
        {
            // The booster type is converted to its analytics form before it is stored, and the
            // amount is stored as given.
            bookKeepingAnalyticsData.boosterID = AnalyticsUtility.Booster_GetBoosterAnalyticsType(boosterType);
            bookKeepingAnalyticsData.boosterAmount = amount;
            analyticsService.Trigger_BoosterGet();
        }

        void OnBoosterBought()
        {
            // Records no event. It only marks the booster source as COIN in the bookkeeping, and
            // that value stays until another handler overwrites it.
            bookKeepingAnalyticsData.boosterFrom = AnalyticsConst.BoosterFrom.COIN;
        }

        void OnInGameBoosterBought(BoosterType booster, int amount)
        {
            // The source is set to COIN for every booster type, even the types the switch below
            // ignores.
            bookKeepingAnalyticsData.boosterFrom = AnalyticsConst.BoosterFrom.COIN;
            // Only the three shovel types produce a bought event. Any other BoosterType falls
            // through without a trigger.
            switch (booster)
            {
                case BoosterType.SHOVEL:
                    analyticsService.Trigger_ShovelBought();
                    break;
                case BoosterType.SHOVEL_AREA:
                    analyticsService.Trigger_ShovelAreaBought();
                    break;
                case BoosterType.SHOVEL_STRIPE:
                    analyticsService.Trigger_ShovelStripeBought();
                    break;
            }
        }

        void OnIngameBoosterUsed(BoosterType booster)
        {
            // Same mapping as OnInGameBoosterBought. Booster types other than the three shovels
            // are not reported as used.
            switch (booster)
            {
                case BoosterType.SHOVEL:
                    analyticsService.Trigger_ShovelUsed();
                    break;
                case BoosterType.SHOVEL_AREA:
                    analyticsService.Trigger_ShovelAreaUsed();
                    break;
                case BoosterType.SHOVEL_STRIPE:
                    analyticsService.Trigger_ShovelStripeUsed();
                    break;
            }
        }

        void OnIAPWindowOpened(AnalyticsConst.IAPSource iapSource)
        {
            // Only records where the purchase window was opened. The purchase event that follows
            // in OnIAPSuccess or OnIAPOffer can then report it.
            bookKeepingIAPData.IAP_SetIAPSource(iapSource);
        }

        void OnIAPSuccess(IAPPrizeData iapPrizeData)
        {
            // Each COIN prize is reported as its own coin-get event with source IAP, before the
            // purchase event. For example, prizes of 100 coins, one booster and 50 coins give two
            // CoinGet triggers, then one InAppPurchase. Prizes of other types are not reported on
            // their own.
            for (int i = 0, length = iapPrizeData.iapPrizes.Length; i < length; i++)
            {
                var prizeRewardType = iapPrizeData.iapPrizes[i].RewardType;

                if (prizeRewardType == IAPPrizeType.COIN)
                {
                    bookKeepingPlayerData.SetCoinGet(iapPrizeData.iapPrizes[i].Amount, AnalyticsConst.CoinSource.IAP);
                    analyticsService.Trigger_CoinGet();
                }
            }

            // The bundle id is set only after the loop, because it is needed for the purchase
            // event and not for the coin-get events.
            bookKeepingIAPData.IAP_SetBundleId(iapPrizeData.productId);
            analyticsService.Trigger_InAppPurchase();
        }

        void OnTutorialStart(string tutorialStartId)
        {
            // The result is reset to NONE on every start, so a previous tutorial's result does not
            // carry over. "FIRST_QUEST" is the only id marked YES at its start.
            bookKeepingTutorialData.Tutorial_SetTutorialResult(AnalyticsConst.TutorialResult.NONE);

            if (tutorialStartId.Equals("FIRST_QUEST"))
            {
                bookKeepingTutorialData.Tutorial_SetTutorialResult(AnalyticsConst.TutorialResult.YES);
            }

            bookKeepingTutorialData.Tutorial_SetCurrentTutorialId(tutorialStartId);

            analyticsService.Trigger_TutorialStart();
        }

        void OnTutorialFinished(string tutorialFinishedId, AnalyticsConst.TutorialResult tutorialResult)
        {
            // The id and result from the signal replace whatever OnTutorialStart stored, and then
            // the finish event is sent.
            bookKeepingTutorialData.Tutorial_SetFinishedTutorialId(tutorialFinishedId);
            bookKeepingTutorialData.Tutorial_SetTutorialResult(tutorialResult);

            analyticsService.Trigger_TutorialFinish();
        }

        void OnIncentAdsShown(int coinGet)
        {
            // The coin amount is stored before the trigger and is not checked, so zero or negative
            // values are reported as given.
            bookKeepingAdsData.incentAds_coinGet = coinGet;
            analyticsService.Trigger_IncentAds();
        }

        void OnForceAdsShown()
        {
            analyticsService.Trigger_ForcedAds();
        }

        void OnIntroCutsceneBegin()
        {
            analyticsService.Trigger_FirstCutSceneStart();
        }

        void OnIntroCutsceneFinished(bool isSkipped)
        {
            analyticsService.Trigger_FirstCutSceneEnd(isSkipped);
        }

        void OnRefillLive()
        {
            // A refill is always recorded as adding exactly one life, whatever the refill amounts
            // to elsewhere.
            bookKeepingPlayerData.refillLive_liveAdd = 1;
            analyticsService.Trigger_RefillLive();
        }

        void OnIAPOffer(IAPOfferData iapOfferData)
        {
            // OFFER_CLAIMED sets systemOffer and is always reported. Other offer types are
            // reported only while that flag is set, and reporting one clears it. For example,
            // CLAIMED then TAKEN reports both. A second TAKEN reports only its purchase and not
            // the offer.
            if (iapOfferData.iapOfferType == AnalyticsConst.IAPOfferType.OFFER_CLAIMED)
            {
                bookKeepingIAPData.systemOffer = true;
            }
            else
            {
                // A taken offer is also reported as an in-app purchase with source IAP_OFFER. This
                // happens before the systemOffer check, so the purchase is sent even when the
                // offer event is not.
                if (iapOfferData.iapOfferType == AnalyticsConst.IAPOfferType.OFFER_TAKEN)
                {
                    bookKeepingIAPData.iap_bundleID = iapOfferData.bundleId;
                    bookKeepingIAPData.iap_source = AnalyticsConst.IAPSource.IAP_OFFER;

                    analyticsService.Trigger_InAppPurchase();
                }

                // Reaching here without an earlier CLAIMED ends the handler, and no offer event is
                // sent.
                if (!bookKeepingIAPData.systemOffer)
                    return;

                bookKeepingIAPData.systemOffer = false;
            }

            // Runs for CLAIMED and for a non-CLAIMED type that follows a CLAIMED, copying the
            // offer's type, bundle and schedule ids before the trigger.
            bookKeepingIAPData.iapOffer_iapOfferType = iapOfferData.iapOfferType;
            bookKeepingIAPData.iapOffer_bundleID = iapOfferData.bundleId;
            bookKeepingIAPData.iapOffer_scheduleID = iapOfferData.scheduleId;

            analyticsService.Trigger_IAPOffer();
        }

        void OnClickLog(ClickLogData clickLogData)
        {
            // A null payload is ignored silently and sends no click event.
            if (clickLogData != null)
            {
                bookKeepingMiscData.clickLog_pageId = clickLogData.pageId;
                bookKeepingMiscData.clickLog_source = clickLogData.source;
                analyticsService.Trigger_ClickLog();
            }
        }

        /// <summary>
        /// The announcement, dialogue and loading handlers below carry no data. Each one only calls
        /// its trigger.
        /// </summary>
        void OnAnnouncementStart()
        {
            analyticsService.Trigger_AnnouncementStart();
        }

        void OnAnnouncementClicked()
        {
            analyticsService.Trigger_AnnouncementClicked();
        }

        void OnFirstDialogueStart()
        {
            analyticsService.Trigger_FirstDialogueStart();
        }

        void OnClaimAnnouncementReward()
        {
            analyticsService.Trigger_ClaimAnnouncementRewards();
        }

        void OnClaimDailyReward()
        {
            // Each of the three null checks returns quietly. No reward event is sent when the
            // result data, the current day's reward or its reward list is missing.
            var dailyRewardResultData = bookKeepingDailyRewardData.dailyRewardResultData.Value;
            if (dailyRewardResultData == null)
                return;

            var currentDayReward = dailyRewardResultData.GetCurrentDayReward;
            if (currentDayReward == null)
                return;

            var rewards = currentDayReward.rewards;
            if (rewards == null)
                return;

            // Sends one DailyRewards event per reward, each with claimTarget plus one. For
            // example, claimTarget 2 with a coin reward and a booster reward gives two events,
            // both carrying 3. An empty list sends nothing.
            for (int i = 0, j = rewards.Count; i < j; ++i)
                analyticsService.Trigger_DailyRewards(rewards[i].RewardType, rewards[i].Amount, bookKeepingDailyRewardData.dailyRewardResultData.Value.claimTarget + 1);
        }

        void OnInitialLoadingStart()
        {
            analyticsService.Trigger_InitialLoadingStart();
        }

        void OnInitialLoadingFinish()
        {
            analyticsService.Trigger_InitialLoadingFinish();
        }

        void OnSplashPlayButtonClicked()
        {
            analyticsService.Trigger_SplashPlayButton();
        }

        void OnLevelCheckStart()
        {
            analyticsService.Trigger_LevelCheckStart();
        }

        void OnLevelCheckResult()
        {
            analyticsService.Trigger_LevelCheckResult();
        }

        void OnLevelUpdateResult()
        {
            // The result is reported only when levelUpdateCheck, set outside this class, reads
            // UPDATE_AVAILABLE. Any other value drops the event.
            var updateAvalable = bookKeepingAnalyticsData.levelUpdateCheck == AnalyticsConst.LevelUpdateCheck.UPDATE_AVAILABLE;
            if (updateAvalable)
                analyticsService.Trigger_LevelUpdateResult();
        }

        void OnRetryLevelUpdate()
        {
            analyticsService.Trigger_RetryLevelUpdate();
        }

        void OnLevelUpdateCondition()
        {
            analyticsService.Trigger_LevelUpdateCondition();
        }

        void OnPeriodicLevelCheck()
        {
            analyticsService.Trigger_PeriodicLevelCheck();
        }

        void OnPeriodicLevelCheckResult()
        {
            analyticsService.Trigger_PeriodicLevelCheckResult();
        }

        void OnPeriodicUpdateCondition()
        {
            analyticsService.Trigger_PeriodicUpdateCondition();
        }

        void OnConfigCheckResult()
        {
            analyticsService.Trigger_ConfigCheckResult();
        }

        void SceneLoaderWrapper_eventOnLoadingStart(string originSceneName, string targetSceneName)
        {
            // Sets the flag and the start time that the finish handler depends on. A second start
            // before any finish replaces the names and time.
            bookKeepingAnalyticsData.isLoadingScene = true;
            bookKeepingAnalyticsData.sceneOriginName = originSceneName;
            bookKeepingAnalyticsData.sceneTargetName = targetSceneName;
            bookKeepingAnalyticsData.sceneStartTimeLoad = System.DateTime.Now;
            analyticsService.Trigger_LoadingSceneStart();
        }

        void SceneLoaderWrapper_eventOnLoadingFinish()
        {
            // A finish with no pending start is ignored. Because the flag is cleared, a repeated
            // finish is reported only once.
            if (bookKeepingAnalyticsData.isLoadingScene)
            {
                bookKeepingAnalyticsData.isLoadingScene = false;
                // Elapsed time in seconds from the local clock. For example, a start at 10:00:01.0
                // and a finish at 10:00:03.5 record 2.5. A change to the system clock during a
                // load alters the value.
                bookKeepingAnalyticsData.sceneLoadTime = (float)(System.DateTime.Now - bookKeepingAnalyticsData.sceneStartTimeLoad).TotalSeconds;

                analyticsService.Trigger_LoadingSceneFinish();
            }
        }

        void OnPlayOnRewardedAdsOffered()
        {
            analyticsService.Trigger_PlayOnRVOffer();
        }

        /// <summary>
        /// The save key and save type are passed through unchanged for a failed save or load.
        /// </summary>
        void OnSaveLoadFail(string key, AnalyticsConst.SaveLoadType saveLoadType)
        {
            analyticsService.Trigger_SaveLoadFail(key, saveLoadType);
        }

        void OnSaveDataCorrupt(string key, AnalyticsConst.SaveLoadType saveLoadType)
        {
            // Only the key is forwarded for corrupt data.
            analyticsService.Trigger_SaveDataCorrupt(key);
        }

        void OnBoosterRvWatchSuccessful(AnalyticsConst.BoosterRvRewardType rewardType)
        {
            analyticsService.Trigger_BoosterRvWatchSuccessful(rewardType);
        }

        /// <summary>
        /// The event type and recipient count go straight to the service. The receive handler below
        /// does the same.
        /// </summary>
        void OnSendSocialEvent(AnalyticsConst.SocialEventType eventType, int recipientCount)
        {
            analyticsService.Trigger_SendSocialEvent(eventType, recipientCount);
        }

        void OnReceiveSocialEvent(AnalyticsConst.SocialEventType eventType, int recipientCount)
        {
            analyticsService.Trigger_ReceiveSocialEvent(eventType, recipientCount);
        }

        /// <summary>
        /// The claimed life count is forwarded unchanged, with no check for zero or negative
        /// values.
        /// </summary>
        void OnClaimLife(int count)
        {
            analyticsService.Trigger_ClaimLife(count);
        }

        void OnPurchaseDailyDeal(DailyDealData data)
        {
            // Sends one CoinDeal event per reward in the deal, each tagged with the deal's id. For
            // example, a deal with two rewards gives two events that share the same id.
            for (var i = 0; i < data.dealData.dailyDealRewardList.Length; i++)
            {
                analyticsService.Trigger_CoinDeal(data.id, data.dealData.dailyDealRewardList[i].RewardType, data.dealData.dailyDealRewardList[i].Amount);
            }
        }
    }
}
