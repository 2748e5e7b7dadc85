/*
 * Exposes debug cheat actions as public methods on a Unity singleton, and each one forwards to
 * game services that Zenject injects: player state, boosters, ads, offers, daily rewards and
 * deals, quests and social data. Methods that change screens look up a UIEvent in the scene, push
 * a blocker state, and pop it in the service callback before moving to a result or error state. A
 * few methods resolve objects from the current SceneContext's container instead, so they only work
 * while a scene context exists. The file also defines small wrappers for cloud save results from
 * PlayFab, and an installer that declares the cloud save signals and binds its services.
 */
using System;
using CodeBureau;
using Dreamscapes.Quest;
using I2.Loc;
using SRF.Service;
using System.Collections.Generic;
using Fentaza.CloudSave;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
	public class SRDebuggerCheatMediator : MonoBehaviour, ISingletonMonoBehaviour
	{
		static SRDebuggerCheatMediator _instance;
		/// <summary>
		/// Created lazily on first access through UnitySingleton and cached in _instance, so later
		/// reads reuse the same component.
		/// </summary>
		public static SRDebuggerCheatMediator Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = UnitySingleton<SRDebuggerCheatMediator>.GetSingleton(true, false);
				}

				return _instance;
			}
		}

		public bool isSingletonObject
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Runs FindObjectOfType on every read, so each use searches the scene again and returns
		/// null when no SceneContext is loaded.
		/// </summary>
		public Zenject.SceneContext CurrentSceneContext
		{
			get
			{
				return FindObjectOfType<Zenject.SceneContext>();
			}
		}

		/// <summary>
		/// Guards ShowForcedAds so a second request cannot start while an interstitial stream is
		/// still open; each stream callback clears it.
		/// </summary>
		bool adsStreamRunning;

		GameObject fpsCounter;
		/// <summary>
		/// Both toggle flags start false, so the FPS counter and the analytics canvas are hidden
		/// until a toggle first flips them.
		/// </summary>
		bool fpsCounterState;
		bool canvasAnalyticsState;

		/// <summary>
		/// Zenject fills these fields at injection time, so every cheat method depends on injection
		/// having run before it is called.
		/// </summary>
		[Inject]
		PlayerIAPData playerIapData;

		[Inject]
		RewardSpriteData rewardSpriteData;
		[Inject]
		LifeSystem lifeSystem;
		[Inject]
		PlayerStateDataMutator playerStateDataMutator;
		[Inject]
		PlayerBoosterDataMutator playerBoosterDataMutator;
		[Inject]
		PlayerPeriodicChallengeDataMutator playerPeriodicChallengeDataMutator;
		[Inject]
		PeriodicChallengeSystem periodicChallengeSystem;
		[Inject]
		ICloudSaveService cloudSaveService;
		[Inject]
		LocalNotificationService localNotificationService;
		[Inject]
		AdsMainMenuSystem adsMainMenuSystem;
		[Inject]
		AdsLifeSystem adsLifeSystem;
		[Inject]
		AdsService adsService;
		[Inject]
		BookKeepingLoadData bookKeepingLoadData;
		[Inject]
		BookKeepingMatchThreeData bookKeepingMatchThreeData;
		[Inject]
		BookKeepingRewardData bookKeepingRewardData;
		[Inject]
		BookKeepingDailyRewardData bookKeepingDailyRewardData;
		[Inject]
		BookKeepingDailyDealData bookKeepingDailyDealData;
		[Inject]
		SegmentedOfferStore segmentedOfferStore;
		[Inject]
		DailyRewardService dailyRewardService;
		[Inject]
		global::Dreamscapes.Quest.QuestSystem questSystem;
		[Inject]
		PlayerDataManager playerDataManager;
		[Inject]
		BookKeepingSocialData bookKeepingSocialData;
		[Inject]
		DailyDealService dailyDealService;
		[Inject]
		GlobalSignal.IAPOfferSignal iapOfferSignal;

		// Use this for initialization
		void Awake ()
		{
			adsStreamRunning = false;

			// canvasAnalyticsState is still false here, so the analytics canvas is created but
			// starts inactive.
			CanvasAnalytics.Create ();
			CanvasAnalytics.Instance.gameObject.SetActive (canvasAnalyticsState);
		}

		/// <summary>
		/// Resolves T from the scene's Zenject container, and returns default (null for classes)
		/// when no SceneContext is found; callers that use the result directly need a loaded scene
		/// with T bound.
		/// </summary>
		T ResolveComponent<T>()
		{
			if (CurrentSceneContext != null)
			{
				return CurrentSceneContext.Container.Resolve<T>();
			}

			return default(T);
		}

		#region Debug Method

		public void SetLevel (int level)
		{
			playerStateDataMutator.SetLevel (level);
		}

		public void AddCoinMethod (int addCoin)
		{
			playerStateDataMutator.AddCoin (addCoin);
		}

		public void AddLifeMethod (int addLife)
		{
			playerStateDataMutator.AddLife (addLife);
		}

		public void AddDustMethod (int addDust)
		{
			playerStateDataMutator.AddStar (addDust);
		}

		public void SetArea (int area)
		{
			playerStateDataMutator.SetAreaProgress (area);
		}

		/// <summary>
		/// Turns the three parts into seconds, for example 1 h, 30 min, 15 s gives 3600 + 1800 + 15
		/// = 5415.
		/// </summary>
		public void AddUnlimitedLifeTime (double hour, double minute, double second)
		{
			double addedUnlimitedTime = 0;

			addedUnlimitedTime += hour * 3600;
			addedUnlimitedTime += minute * 60;
			addedUnlimitedTime += second;

			// The reward screen is shown only if a UIEvent is in the scene, but the time is added
			// to the life system either way.
			UIEvent uiEvent = FindObjectOfType<UIEvent>();

			if (uiEvent != null)
			{
				// The int cast drops any fraction of a second for the displayed reward amount
				// only; the life system gets the full double.
				GenericReward reward = new GenericReward(IAPPrizeType.UNLIMITED_LIVES, (int)addedUnlimitedTime);
				List<IRewardViewData> rewardViewData = rewardSpriteData.ConvertRewardsToRewardViewDatas (new List<IRewardData>{ reward });

				// The title and view data are stored before the state change, so the reward screen
				// has them ready when it opens.
				bookKeepingRewardData.SetRewardTitle ("CHEAT");
				bookKeepingRewardData.SetRewardViewData (rewardViewData);
				uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
			}

			lifeSystem.AddUnlimitedLifeRemainingTime ("", addedUnlimitedTime);
		}

		public void SetPCLevel (string pcid, int level)
		{
			playerPeriodicChallengeDataMutator.SetLevel (pcid, level);
		}

		public void AddShovelMethod (BoosterType boosterType, int shovelAmount)
		{
			playerBoosterDataMutator.SetBoosterUnlock (boosterType, true);
			playerBoosterDataMutator.AddBoosterAmount (boosterType, shovelAmount, PlayerBoosterSource.PLAYER);
		}

		public void AddBoosterMethod (BoosterType boosterType, int boosterAmount)
		{
			playerBoosterDataMutator.SetBoosterUnlock (boosterType, true);
			playerBoosterDataMutator.AddBoosterAmount (boosterType, boosterAmount, PlayerBoosterSource.PLAYER);
		}

		public void UnlockAllBooster ()
		{
			playerBoosterDataMutator.SetBoosterUnlock (BoosterType.SHOVEL, true);
			playerBoosterDataMutator.SetBoosterUnlock (BoosterType.SHOVEL_STRIPE, true);
			playerBoosterDataMutator.SetBoosterUnlock (BoosterType.SHOVEL_AREA, true);
			playerBoosterDataMutator.SetBoosterUnlock (BoosterType.STRIPE_AREA, true);
			playerBoosterDataMutator.SetBoosterUnlock (BoosterType.RAINBOW, true);
			playerBoosterDataMutator.SetBoosterUnlock (BoosterType.DOUBLE_FLYING, true);

			// The unlock pass runs first, then each of the six booster types is set to exactly 3
			// rather than increased by 3.
			playerBoosterDataMutator.SetBoosterAmount (BoosterType.SHOVEL, 3, PlayerBoosterSource.PLAYER, true);
			playerBoosterDataMutator.SetBoosterAmount (BoosterType.SHOVEL_STRIPE, 3, PlayerBoosterSource.PLAYER, true);
			playerBoosterDataMutator.SetBoosterAmount (BoosterType.SHOVEL_AREA, 3, PlayerBoosterSource.PLAYER, true);
			playerBoosterDataMutator.SetBoosterAmount (BoosterType.STRIPE_AREA, 3, PlayerBoosterSource.PLAYER, true);
			playerBoosterDataMutator.SetBoosterAmount (BoosterType.RAINBOW, 3, PlayerBoosterSource.PLAYER, true);
			playerBoosterDataMutator.SetBoosterAmount (BoosterType.DOUBLE_FLYING, 3, PlayerBoosterSource.PLAYER, true);
		}

		public void ToggleFPSCounter ()
		{
			// Creates the counter object on first use only; later calls just flip its active
			// state, so the first call turns it on.
			if (fpsCounter == null)
			{
				fpsCounter = new GameObject ("FPSCounter");
				fpsCounter.AddComponent<CodeStage.AdvancedFPSCounter.AFPSCounter> ();
			}

			fpsCounterState = !fpsCounterState;
			fpsCounter.SetActive (fpsCounterState);
		}

		public void ToggleCanvasAnalytics ()
		{
			canvasAnalyticsState = !canvasAnalyticsState;
			CanvasAnalytics.Instance.gameObject.SetActive (canvasAnalyticsState);
		}

		public void ShowUI(EnumState targetState)
		{
			UIEvent uiEvent = ResolveComponent<UIEvent>();
			// ResolveComponent can return null when no scene context exists, and this call does
			// not check for that.
			uiEvent.ShowUIOnly(targetState);
		}

		public void HideUI(EnumState targetState)
		{
			UIEvent uiEvent = ResolveComponent<UIEvent>();
			uiEvent.HideUIOnly(targetState);
		}

		public void DebugRewardAds ()
		{
			// Takes one "COINS" life, then logs the life system's view next to the player state
			// data's view so the two can be compared.
			string lifeType = "COINS";
			lifeSystem.DecreaseLife (lifeType, 1, true);

			string debugText = string.Format ("REWARD ADS {0}\n", lifeType);
			debugText += string.Format ("CURRENT ADS CHANCE (LIFE SYSTEM): {0}\n", lifeSystem.CurrentLife (lifeType));
			debugText += string.Format ("CURRENT ADS CHANCE (PlayerStateData): {0}\n", playerStateDataMutator.GetWatchRewardAdsTryCount (lifeType));
			debugText += string.Format ("ADS LAST CHANGED (LIFE SYSTEM): {0}\n", lifeSystem.LifeLastChanged (lifeType));
			debugText += string.Format ("ADS LAST CHANGED (PlayerStateData): {0}\n", playerStateDataMutator.GetWatchRewardAdsLastChanged (lifeType));
			debugText += string.Format ("VALID WATCH ADS (PlayerStateData): {0}\n", playerStateDataMutator.IsValidToWatchRewardAds (lifeType));

			Debug.Log (debugText);
		}

		public void ResetLastLoadoutAds ()
		{
			playerStateDataMutator.SetLastLoadoutAdsTime (0);
		}

		public void SaveToCloud ()
		{
			// Uploads the local player data JSON under the "CloudSave" key, and the result is only
			// logged.
			cloudSaveService.SaveToCloud ("CloudSave", playerDataManager.LoadLocalPlayerDataJSON (), result => {
			    if (result.IsSuccess)
			    {
					Debug.Log("Save To Cloud Done");
			    }
			    else
			    {
					Debug.Log("Save To Cloud Error : " + result.ErrorMessage);
			    }
			});
		}

		public void PushAllNotifications()
		{
			localNotificationService.LocalNotification_PushOnDisposeNotifications ();
		}

		public void ClearNotifications()
		{
			localNotificationService.LocalNotification_CancelAllNotifications ();
		}

		public void ReviveRewardAdsWidget ()
		{
			// Sets lives to 4, re-enables the reward widget ads and replenishes ad chances before
			// the widget list is touched.
			playerStateDataMutator.SetLife (4);
			adsMainMenuSystem.ReEnableRewardWidgetAds ();
			adsLifeSystem.ReplenishAds ();

			// A blank widget is added and then removed at once, so the list keeps the same items
			// as before.
			bookKeepingLoadData.widgetList.Add (new WidgetViewModelData ());
			bookKeepingLoadData.widgetList.RemoveAt (bookKeepingLoadData.widgetList.Count - 1);
		}

		public void ShowForcedAds()
		{
		    if (!adsStreamRunning)
			{
		        Debug.Log("Showing Ads");
		        adsStreamRunning = true;
		        // The flag is set before subscribing, and OnNext, OnError and OnCompleted each
		        // clear it, so any of them ends the guard.
		        IObservable<AdsResult> stream = adsService.ShowInterstitialAds();
		        stream.Subscribe(
		            res => {
		                Debug.Log("Ads Result " + res.AdsShowResult);
		                adsStreamRunning = false;
		            },
		            ex =>
		            {
						Debug.LogError("Ads Error " + ex.Message);
		                adsStreamRunning = false;
		            },
		            () => 
		            {
		                Debug.Log("Ads Finished");
		                adsStreamRunning = false;
		            });
			}
		}

		public void SetPeriodicChallengeExpired ()
		{
			// Sets every challenge's expiryDate and every widget's endDate to the current local
			// time, then does the same add-then-remove pass on widgetList as
			// ReviveRewardAdsWidget.
			if (periodicChallengeSystem.periodicChallengeData.Count > 0)
			{
				foreach (var pcs in periodicChallengeSystem.periodicChallengeData)
				{
					pcs.Value.expiryDate = System.DateTime.Now;
				}
			}

			for (int i = 0; i < bookKeepingLoadData.widgetPeriodicChallengeList.Count; i++)
			{
				bookKeepingLoadData.widgetPeriodicChallengeList[i].endDate = System.DateTime.Now;
			}

			bookKeepingLoadData.widgetList.Add (new WidgetViewModelData ());
			bookKeepingLoadData.widgetList.RemoveAt (bookKeepingLoadData.widgetList.Count - 1);
		}

		public void ChangeLanguage(LocalizationLang lang)
		{
			// StringEnum maps the enum value to its string form, which becomes the localization
			// manager's current language.
			LocalizationManager.CurrentLanguage = StringEnum.GetStringValue(lang);
		}

		public void SetWinStreak(int amount)
		{
			// Both the win streak count and its resettable count get the same value.
			playerStateDataMutator.SetWinStreakCount(amount);
			playerStateDataMutator.SetWinStreakResetableCount(amount);
		}

		public void SetWinLevelCount(int amount)
		{
			playerStateDataMutator.SetPlayerGownWinLevelCount(amount);
		}

		/// <summary>
		/// Calls AddProgress with the negated amount on every goal, so 3 passes -3 to each; a
		/// refresh signal fires per goal only when the container can resolve one.
		/// </summary>
		public void AddGoalMethod(int addAmount)
		{
			int goalProgressCount = bookKeepingMatchThreeData.goalProgresses.Count;
		    GoalObjectPool goalPool = FindObjectOfType<GoalObjectPool>();
		    MatchThreeSignal.GoalRefreshSignal goalRefreshSignal = ResolveComponent<MatchThreeSignal.GoalRefreshSignal>();

			for (int i = 0; i < goalProgressCount; i++)
			{
				bookKeepingMatchThreeData.goalProgresses[i].AddProgress(-addAmount);
                if (goalRefreshSignal != null)
                {
                    goalRefreshSignal.Fire(bookKeepingMatchThreeData.goalProgresses[i].goal.dataTarget);
                }
			}
		}

		/// <summary>
		/// Sets each goal's progress to Target - amount, for example target 20 and amount 5 give
		/// 15, then fires the refresh signal as AddGoalMethod does.
		/// </summary>
		public void SetGoalMethod(int amount)
		{
			int goalProgressCount = bookKeepingMatchThreeData.goalProgresses.Count;
		    GoalObjectPool goalPool = FindObjectOfType<GoalObjectPool>();
		    MatchThreeSignal.GoalRefreshSignal goalRefreshSignal = ResolveComponent<MatchThreeSignal.GoalRefreshSignal>();
			for (int i = 0; i < goalProgressCount; i++)
			{
				bookKeepingMatchThreeData.goalProgresses[i].SetProgress(bookKeepingMatchThreeData.goalProgresses[i].Target - amount);
			    if (goalRefreshSignal != null)
			    {
			        goalRefreshSignal.Fire(bookKeepingMatchThreeData.goalProgresses[i].goal.dataTarget);
			    }
			}
		}

		public void ReshuffleMatchThree()
		{
			if (GameController.Instance == null)
			{
				return;
			}

			// Reshuffles only while the game waits for the player's move; in any other state, or
			// when no GameController or ReshuffleSystem exists, it does nothing.
			if (GameController.Instance.currentGameState == GameState.ON_PLAYER_CHOOSE)
			{
		        ReshuffleSystem reshuffleSystem = ResolveComponent<ReshuffleSystem>();
		        if (reshuffleSystem != null)
		        {
		            reshuffleSystem.Reshuffle();
		        }
			}
		}

		public void SetLoseStreakCount(int count)
		{
		    playerStateDataMutator.SetPlayerLoseStreakCount(count);
		}

		#region Offer Related

			public void ResetLastShownOfferTimer()
			{
				// default(DateTime) is DateTime.MinValue, so the last-shown time is set as far
				// back as the type allows.
				playerIapData.lastTimeShowOffer = default(System.DateTime);
			}


			public void RemoveCurrentActiveOffer()
			{
				segmentedOfferStore.ResetActiveOffer ();
			}

			public void RemoveOnlineOffer()
			{
				// Clears the online bundle first, then resets the active offer through
				// RemoveCurrentActiveOffer.
				segmentedOfferStore.onlineOfferBundle = null;
				RemoveCurrentActiveOffer ();
			}

			public void SetSumIapTransaction(int value)
			{
				playerIapData.sumIapTransaction = value;
			}

			public void SetIapBuyCount(int value)
			{
				playerIapData.totalIapTransactionCount = value;
			}

			public void ResetShowedOfferHistory()
			{
				playerIapData.showedOffers.Clear ();
			}

			public void ResetRejectedOfferHistory()
			{
				playerIapData.rejectedOffers.Clear ();
			}

			public void ResetBoughtOfferHistory()
			{
				playerIapData.boughtOffers.Clear ();
			}

			public void CreateDummyOnlineOfferBundle()
			{
				// Replaces any existing online bundle with a fixed one that has no conditions, a
				// single coin reward of 2 and the ONLINE bundle type.
				segmentedOfferStore.onlineOfferBundle = new OfferBundle
				{
					ID = "dummy_online_bundle",
					iapID = "com.fentaza.garden.seasonal3",
					imagePath = "https://cdn.example/royal-garden-tales/staging/announcement-banners/en/banner-open_iap-adventure_package_1.jpg",
					widgetID = 0,
					priority = 0,
					duration = 172800,
					maxTransaction = -1,
					displayedDiscountValue = "0",
					conditions = new List<SegmentedOfferCondition>(),
					rewards = new List<GenericReward>{ new GenericReward{ RewardType = IAPPrizeType.COIN, Amount = 2} },
					resetRejectedOffers = new List<string>(),
					offerBundleType = OfferBundleTypes.ONLINE
				};
			}

			public void RejectCurrentOffer()
			{
				// The rejection signal reads activeOfferBundle.ID before ResetActiveOffer runs, so
				// there has to be an active bundle when this is called.
				iapOfferSignal.Fire( new IAPOfferData( AnalyticsConst.IAPOfferType.OFFER_REJECTED, segmentedOfferStore.activeOfferBundle.ID, string.Empty));

				segmentedOfferStore.ResetActiveOffer ();
			}

		#endregion

		#region Daily Reward
			public void ClaimDailyReward()
			{
				UIEvent uiEvent = FindObjectOfType<UIEvent> ();

				if(uiEvent != null)
				{
					// The blocker state is pushed before the request, and both callbacks pop it
					// before showing anything else; without a UIEvent in the scene nothing happens
					// at all.
					uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Transition_BlockerModal);

					dailyRewardService.ClaimDailyReward (
						res => 
						{
							uiEvent.TriggerChangeActiveState (EnumButtonBehavior.PopState, EnumState.None);

							// The daily reward screen opens only when the claim left unseen result
							// data behind; otherwise the player simply returns to the previous
							// state.
							if (bookKeepingDailyRewardData.unseenDailyRewardResultData != null)
							{
								uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.DailyReward);
							}
						},
						err => 
						{
							uiEvent.TriggerChangeActiveState (EnumButtonBehavior.PopState, EnumState.None);
							uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct ("notif-no-connection"));
						}
					);
				}
			}

			public void CustomClaimDailyReward(string claimDateStr)
			{
				UIEvent uiEvent = FindObjectOfType<UIEvent> ();

				if(uiEvent != null)
				{
					uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Transition_BlockerModal);

					System.DateTime claimDate = System.DateTime.Now;
					// TryParse overwrites claimDate, so the Now value is never used; when the
					// string does not parse, the blocker is popped and no claim is made.
					if(System.DateTime.TryParse(claimDateStr, out claimDate))
					{
						dailyRewardService.CustomClaimDailyReward (claimDate,
							res => 
							{
								uiEvent.TriggerChangeActiveState (EnumButtonBehavior.PopState, EnumState.None);

								if (bookKeepingDailyRewardData.unseenDailyRewardResultData != null)
								{
									uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.DailyReward);
								}
							},
							err => 
							{
								uiEvent.TriggerChangeActiveState (EnumButtonBehavior.PopState, EnumState.None);
								uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct ("notif-no-connection"));
							}
						);
					}
					else
					{
						uiEvent.TriggerChangeActiveState (EnumButtonBehavior.PopState, EnumState.None);
					}
				}
			}

		#endregion

		#region Daily Deal
			public void GetDailyDeal()
			{
				UIEvent uiEvent = FindObjectOfType<UIEvent> ();

				if(uiEvent != null)
				{
					uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Transition_BlockerModal);
	                dailyDealService.GetDailyDeal(
	                    res =>
	                    {
							OnDailyDealSuccess (uiEvent);
	                    },
	                    err =>
	                    {
							OnDailyDealError(uiEvent);
	                    }
	                );
				}
			}

			public void GetCustomDailyDeal()
			{
				UIEvent uiEvent = FindObjectOfType<UIEvent> ();

				if(uiEvent != null)
				{
					uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Transition_BlockerModal);
					dailyDealService.GetCustomDailyDeal(
						res =>
						{
							OnDailyDealSuccess (uiEvent);
						},
						err =>
						{
							OnDailyDealError(uiEvent);
						}
					);
				}
			}

			/// <summary>
			/// Shared by both daily deal requests: pops the blocker, then opens the deal screen
			/// only if the stored deal is valid.
			/// </summary>
			void OnDailyDealSuccess(UIEvent uiEvent)
			{
				uiEvent.TriggerChangeActiveState (EnumButtonBehavior.PopState, EnumState.None);

				if (bookKeepingDailyDealData.IsDailyDealValid)
				{
					uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.DailyDeal);
				}
			}

			/// <summary>
			/// Pops the blocker and shows the modal with the "notif-no-connection" key for any
			/// error.
			/// </summary>
			void OnDailyDealError(UIEvent uiEvent)
			{
				uiEvent.TriggerChangeActiveState (EnumButtonBehavior.PopState, EnumState.None);
				uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct ("notif-no-connection"));
			}
		#endregion

		#region Quest

		public void AddQuest(string addedQuestId)
		{
			// addedQuestId must match a quest, since its Prerequisite array is read straight away.
			global::Dreamscapes.Quest.Quest addedQuest = questSystem.GetQuest (addedQuestId);

			string[] prerequisite = addedQuest.Prerequisite;

			// Each prerequisite quest is removed and added again by id; the requested quest itself
			// is not added here.
			foreach (var pre in prerequisite)
			{
				global::Dreamscapes.Quest.Quest quest = questSystem.GetQuest (pre);
				questSystem.RemoveQuest (quest);
				questSystem.AddQuest (quest.questId);
			}


		}

		#endregion

		#region PlayerSocialData

		public void ResetAskLifeFriendList()
		{
			// The lists are replaced with new empty ones instead of being cleared, and both
			// timestamps below go back to DateTime.MinValue.
			bookKeepingSocialData.playerSocialData.askedLifeFriendList = new List<string> ();
		}

		public void ResetSendLifeFriendList()
		{
			bookKeepingSocialData.playerSocialData.sentLifeFriendList = new List<string> ();
		}

		public void ResetLastAskLifeTime()
		{
			bookKeepingSocialData.playerSocialData.lastAskLifeTime = default(System.DateTime);
		}

		public void ResetLastSendLifeTime()
		{
			bookKeepingSocialData.playerSocialData.lastSendLifeTime = default(System.DateTime);
		}

		#endregion
		#endregion
	}
}

public class CloudSaveGetResult
{
	public PlayFab.ClientModels.GetUserDataResult result;

	public CloudSaveGetResult (PlayFab.ClientModels.GetUserDataResult result)
	{
		this.result = result;
	}

	/// <summary>
	/// Reads the value under the "cs" key, decodes it, then decrypts the result; check IsDataExist
	/// first, and the key must be present or the dictionary lookup throws.
	/// </summary>
	public string decodedContent 
	{
		get
		{
			return DataEncrypter.DecryptData (DataEncoder.DecodeData (result.Data ["cs"].Value));
		}
	}

	public bool IsDataExist
	{
		get
		{
			// Checks result, its Data and the item count in that order, so a null at any step
			// gives false instead of throwing.
			return result != null && result.Data != null && result.Data.Count > 0;
		}
	}
}

public class CloudSaveErrorResult
{
	public PlayFab.PlayFabError error;

	public CloudSaveErrorResult(PlayFab.PlayFabError error)
	{
		this.error = error;
	}
}

public class CloudSaveInvalidResult
{
	public CloudSaveInvalidReason cloudSaveInvalidReason;

	public CloudSaveInvalidResult(CloudSaveInvalidReason cloudSaveInvalidReason)
	{
		this.cloudSaveInvalidReason = cloudSaveInvalidReason;
	}
}

public class CloudSaveInstaller : Installer<CloudSaveInstaller>
{
	/// <summary>
	/// Declares the five config stream signals and binds the debugger and the service as singletons
	/// under their interfaces and their own types.
	/// </summary>
	public override void InstallBindings ()
	{
		//Signal
		Container.DeclareSignal<InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Start_Signal> ();
		Container.DeclareSignal<InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Progress_Signal> ();
		Container.DeclareSignal<InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Success_Signal> ();
		Container.DeclareSignal<InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Error_Signal> ();
		Container.DeclareSignal<InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_End_Signal> ();

		Container.BindInterfacesAndSelfTo<CloudSaveSystemDebugger> ().AsSingle ();
		Container.BindInterfacesAndSelfTo<CloudSaveService> ().AsSingle ();
	}
}
