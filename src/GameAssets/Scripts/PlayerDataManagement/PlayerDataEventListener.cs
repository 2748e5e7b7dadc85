/*
 * Keeps the player's saved progress in step with the game's in-memory player data by reacting to
 * changes and events and calling the matching save on the data manager. Initialize wires
 * everything up. Reactive-property subscriptions write local data and refresh the meta record.
 * Signals and quest events trigger local saves, and several of them also upload the whole local
 * JSON to the cloud service. A match win also submits the level to the leaderboard. Initialize
 * must run once after injection and before any changes that should persist. Dispose removes the
 * event hooks and clears the collected subscriptions.
 */
using System;
using UniRx;
using Zenject;
using UnityEngine;
using Dreamscapes.Quest;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using Fentaza.CloudSave;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Plain class with field injection, so the injected fields are only filled after construction,
    /// and Initialize must be called by whoever owns the instance.
    /// </summary>
    public class PlayerDataEventListener
    {
        /// <summary>
        /// Player data containers whose reactive fields are observed; every save goes through
        /// playerDataManager, which reads these same objects.
        /// </summary>
        [Inject] private PlayerDataManager playerDataManager;
        [Inject] private PlayerStateData playerStateData;
        [Inject] private PlayerBoosterData playerBoosterData;
        [Inject] private PlayerQuestData playerQuestData;
        [Inject] private PlayerAudioSettingData playerAudioSettingData;
        [Inject] private PlayerAnalyticsData playerAnalyticsData;
        [Inject] private PlayerIAPData playerIapData;
        [Inject] private PlayerTutorialData playerTutorialData;
        [Inject] private PlayerPeriodicChallengeDataContainer playerPeriodicChallengeDataContainer;
        
        /// <summary>
        /// Event sources and services; the signals are subscribed with Listen in Initialize and
        /// released with Unlisten in Dispose.
        /// </summary>
        [Inject] private QuestSystem questSystem;
        [Inject] private BookKeepingPlayerData bookKeepingPlayerData;
        [Inject] private IAPSuccessSignal iapSuccessSignal;
        [Inject] private GlobalSignal.QuestFinishedSignal questFinishSignal;
        [Inject] private EnvironmentSignal.ChangeDecorationSignal changeDecorationSignal;
        [Inject] private ICloudSaveService cloudSaveService;
        [Inject] private SocialService socialService;
        [Inject] private GlobalSignal.OnApplicationPauseSignal onApplicationPauseSignal;
        [Inject] private GlobalSignal.GetRewardSignal rewardSignal;
        [Inject] private GlobalSignal.EncounterIAPSignal encounterIAPSignal;
        [Inject] private GlobalSignal.IncentAdsShowSignal incentAdsShowSignal;
        [Inject] private MatchThreeSignal.EndPlaySignal endMatchThreeSignal;
        [Inject] private GlobalSignal.ClaimAnnouncementRewardSignal claimDailyRewardSignal;
        [Inject] private PeriodicChallengeSignal.LifeChangedSignal lifeChangedSignal;
        [Inject] private PeriodicChallengeSignal.LevelChangedSignal levelChangedSignal;

        /// <summary>
        /// Stays false while Initialize subscribes. ReactiveProperty.Subscribe emits the current
        /// value immediately, and this flag makes the guarded handlers ignore those first
        /// emissions, so startup does not rewrite every saved value.
        /// </summary>
        private bool isInited = false;
        /// <summary>
        /// Collects the reactive-property subscriptions made by the Init* methods so that Dispose
        /// can end them all with one Clear.
        /// </summary>
        private CompositeDisposable disposables;

        /// <summary>
        /// Does nothing, because injected fields are still null at this point; setup happens in
        /// Initialize.
        /// </summary>
        public PlayerDataEventListener ()
        {
        }

        /// <summary>
        /// Subscribes to all sources, then sets isInited to true as its last step. Calling it twice
        /// would double every handler.
        /// </summary>
        public void Initialize ()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            questSystem.onQuestAdded += HandleOnQuestAdded;
            questSystem.onQuestRemoved += HandleOnQuestRemoved;
            questFinishSignal.Listen (HandleOnQuestFinished);
            iapSuccessSignal.Listen (HandleIAPSuccessSignal);
            changeDecorationSignal.Listen (HandleChangeDecoration);
            claimDailyRewardSignal.Listen (HandleClaimDailyReward);
            // Reward grants and IAP encounters only upload to the cloud; they make no local save
            // of their own here.
            rewardSignal.Listen(SaveToCloud);
            encounterIAPSignal.Listen(SaveToCloud);
            incentAdsShowSignal.Listen (HandleOnIncentAdsFinished);
            
            // ObserveEveryValueChanged samples the selected value once per frame and emits when it
            // changes, so coin and main booster changes trigger a cloud upload on a later frame.
            // This runs alongside the local save done by the reactive subscriptions below, and
            // these lambdas are not gated by isInited.
            playerStateData.coin
                .ObserveEveryValueChanged(playerCoin => playerCoin.Value)
                .Subscribe(x => {
                    SaveToCloud();
                });
            playerBoosterData.shovel
                .ObserveEveryValueChanged(playerBooster => playerBooster.Value)
                .Subscribe(x => {
                    SaveToCloud();
                });
            playerBoosterData.shovelStripe
                .ObserveEveryValueChanged(playerBooster => playerBooster.Value)
                .Subscribe(x => {
                    SaveToCloud();
                });
            playerBoosterData.shovelArea
                .ObserveEveryValueChanged(playerBooster => playerBooster.Value)
                .Subscribe(x => {
                    SaveToCloud();
                });
            playerBoosterData.boosterStripeArea
                .ObserveEveryValueChanged(playerBooster => playerBooster.Value)
                .Subscribe(x => {
                    SaveToCloud();
                });
            playerBoosterData.boosterRainbow
                .ObserveEveryValueChanged(playerBooster => playerBooster.Value)
                .Subscribe(x => {
                    SaveToCloud();
                });
            playerBoosterData.boosterDoubleFlying
                .ObserveEveryValueChanged(playerBooster => playerBooster.Value)
                .Subscribe(x => {
                    SaveToCloud();
                });
            endMatchThreeSignal.Listen (HandleEndMatchThree);

            // Must be created before the Init* calls below, since each of their subscriptions is
            // added to it with AddTo.
            disposables = new CompositeDisposable ();
            InitPlayerStateDataEvent ();
            InitPlayerBoosterDataEvent ();
            InitPlayerQuestDataEvent ();
            InitPlayerAudioDataEvent ();
            InitPlayerAnalyticsDataEvent ();
            InitPlayerTutorialDataEvent ();
            InitPlayerIapDataEvent ();
            InitPlayerPeriodicChallengeDataEvent ();
            // Pause handling is hooked last, after all data subscriptions are in place.
            onApplicationPauseSignal.Listen (HandleApplicationPauseSignal);
            // From here on, each emission from a guarded subscription triggers a save.
            isInited = true;
        }

        /// <summary>
        /// Undoes Initialize. The periodic-challenge signals are released here even though they
        /// were registered inside InitPlayerPeriodicChallengeDataEvent.
        /// </summary>
        public void Dispose ()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            questSystem.onQuestAdded -= HandleOnQuestAdded;
            questSystem.onQuestRemoved -= HandleOnQuestRemoved;
            questFinishSignal.Unlisten (HandleOnQuestFinished);
            iapSuccessSignal.Unlisten (HandleIAPSuccessSignal);
            rewardSignal.Unlisten(SaveToCloud);
            encounterIAPSignal.Unlisten(SaveToCloud);
            endMatchThreeSignal.Unlisten (HandleEndMatchThree);
            claimDailyRewardSignal.Unlisten (HandleClaimDailyReward);
            changeDecorationSignal.Unlisten (HandleChangeDecoration);
            lifeChangedSignal.Unlisten (HandleLifeChanged);
            levelChangedSignal.Unlisten (HandleLevelChanged);
            incentAdsShowSignal.Unlisten (HandleOnIncentAdsFinished);
            // Clear disposes every subscription added through AddTo, yet leaves the
            // CompositeDisposable usable.
            this.disposables.Clear ();
            onApplicationPauseSignal.Unlisten (HandleApplicationPauseSignal);
        }

        /// <summary>
        /// A decoration change saves the full local data, which only happens once initialized, and
        /// then always uploads to the cloud.
        /// </summary>
        private void HandleChangeDecoration ()
        {
            SavePlayerData ();
            SaveToCloud();
        }

        /// <summary>
        /// One subscription per persisted state field. Each one saves just that field and then
        /// refreshes the meta record, so for example a level change calls SavePlayerLevelData and
        /// then RefreshAndSavePlayerMetaData.
        /// </summary>
        private void InitPlayerStateDataEvent ()
        {
            playerStateData.level.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerLevelData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.life.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerLifeData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.lifeLastChanged.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerLastLifeAddedData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.coin.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerCoinData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.star.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerStarData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.playerEverPlayOn.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SaveEverPlayOnData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.currentLanguage.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SaveCurrentLanguage ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.unlimitedLifeRemainingTime.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerUnlimitedLifeRemainingTime ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.unlimitedLifeLastUpdate.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerUnlimitedLifeLastUpdate ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            // Gated on the value rather than on isInited, so it saves only when the flag is true.
            // This includes the immediate emission during Initialize if the flag is already true,
            // and a change back to false is never written here.
            playerStateData.isEverSignOutGoogleServices.Subscribe (obj => {
                if (playerStateData.isEverSignOutGoogleServices.Value) {
                    playerDataManager.SaveSignOutGoogleServiceValue ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            // Same value gate as above: it saves only while isFirstTime is true, whether or not
            // initialization has finished.
            playerStateData.isFirstTime.Subscribe (obj => {
                if (playerStateData.isFirstTime.Value) {
                    playerDataManager.SaveIsFirstTime ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.lastPlayOnAds.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SaveLastPlayOnAds ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.playerWinStreakCount.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerWinStreakCount ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.playerWinStreakResetableCount.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerWinStreakResetableCount ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.playerWinStreakLastEventId.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerWinStreakLastEventId ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.playerGownWinLevelCount.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerGownWinLevelCount ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.playerGownWinLevelLastEventId.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerGownWinLevelLastEventId ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.playerGownWinLevelLastClearedEventId.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerGownWinLevelLastClearedEventId ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.lastLoadoutAds.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SaveLastLoadoutAds ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerStateData.playerLoseStreakCount.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerLoseStreakCount ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
        }

        /// <summary>
        /// Only the claim-reward record is saved, with no meta refresh and no cloud upload.
        /// </summary>
        private void HandleClaimDailyReward ()
        {
            playerDataManager.SavePlayerClaimReward ();
        }

        /// <summary>
        /// Each booster type has a player count and a system count. A change to either one saves
        /// both sources for that type and then refreshes the meta record, so the two stored values
        /// are always written together.
        /// </summary>
        private void InitPlayerBoosterDataEvent ()
        {
            playerBoosterData.shovel.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.systemShovel.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.shovelStripe.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL_STRIPE, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL_STRIPE, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.systemShovelStripe.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL_STRIPE, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL_STRIPE, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.shovelArea.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL_AREA, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL_AREA, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.systemShovelArea.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL_AREA, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.SHOVEL_AREA, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.boosterStripeArea.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.STRIPE_AREA, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.STRIPE_AREA, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.systemBoosterStripeArea.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.STRIPE_AREA, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.STRIPE_AREA, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.boosterRainbow.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.RAINBOW, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.RAINBOW, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.systemBoosterRainbow.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.RAINBOW, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.RAINBOW, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.boosterDoubleFlying.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.DOUBLE_FLYING, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.DOUBLE_FLYING, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerBoosterData.systemBoosterDoubleFlying.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBoosterData (BoosterType.DOUBLE_FLYING, PlayerBoosterSource.PLAYER);
                    playerDataManager.SavePlayerBoosterData (BoosterType.DOUBLE_FLYING, PlayerBoosterSource.SYSTEM);
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
        }

        /// <summary>
        /// Quest flags and the list of unseen new quests are saved when they change. Only the
        /// unseen-finish flag also refreshes the meta record.
        /// </summary>
        private void InitPlayerQuestDataEvent ()
        {
            playerQuestData.unseenFinishQuest.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerQuestData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);

            // ObserveCountChanged(true) emits the current count right away; that first emission
            // lands before isInited is set and is ignored. Later adds and removes save the quest
            // data.
            playerQuestData.unseenNewQuest.ObserveCountChanged (true).Subscribe (a => {
                if (isInited) {
                    playerDataManager.SavePlayerQuestData ();
                }
            }).AddTo (disposables);
        }

        /// <summary>
        /// Music and sound-effect toggles are each saved with their own call, followed by a meta
        /// refresh.
        /// </summary>
        private void InitPlayerAudioDataEvent ()
        {
            playerAudioSettingData.isMusicOn.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerBGMData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
            playerAudioSettingData.isSfxOn.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerSFXData ();
                    playerDataManager.RefreshAndSavePlayerMetaData ();
                }
            }).AddTo (disposables);
        }

        /// <summary>
        /// Analytics counters are saved locally only, with no meta refresh.
        /// </summary>
        private void InitPlayerAnalyticsDataEvent ()
        {
            playerAnalyticsData.sessionCount.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SaveSessionCountData ();
                }
            }).AddTo (disposables);
            playerAnalyticsData.lastWinStreakId.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SaveLastWinStreakId ();
                }
            }).AddTo (disposables);
        }
        
        /// <summary>
        /// Every match end uploads to the cloud, whatever the result. Only a WIN source also posts
        /// the current level to the leaderboard.
        /// </summary>
        private void HandleEndMatchThree ( MatchThreeSignal.EndPlaySignal.EndPlaySource obj ){
            SaveToCloud();
            if ((MatchThreeSignal.EndPlaySignal.EndPlaySource.WIN) == obj){
                SaveLastClearedLevel();
            }
        }

        /// <summary>
        /// ObserveCountChanged(false) emits nothing on subscribe, only when a tutorial key is added
        /// or removed; each such change saves the tutorial data.
        /// </summary>
        private void InitPlayerTutorialDataEvent ()
        {
            playerTutorialData.tutorialDoneKeys.ObserveCountChanged (false).Subscribe (a => {
                if (isInited) {
                    playerDataManager.SavePlayerTutorialData ();
                }
            }).AddTo (disposables);
        }

        /// <summary>
        /// A change of IAP type saves only that value.
        /// </summary>
        private void InitPlayerIapDataEvent ()
        {
            playerIapData.playerIAPType.Subscribe (obj => {
                if (isInited) {
                    playerDataManager.SavePlayerIAPType ();
                }
            }).AddTo (disposables);
        }

        /// <summary>
        /// These two signals carry ids rather than values; both handlers save the whole
        /// periodic-challenge data.
        /// </summary>
        private void InitPlayerPeriodicChallengeDataEvent ()
        {
            lifeChangedSignal.Listen (HandleLifeChanged);
            levelChangedSignal.Listen (HandleLevelChanged);
        }

        /// <summary>
        /// Full local save, skipped until Initialize has finished. It is shared by scene loads,
        /// pause, IAP success and decoration changes.
        /// </summary>
        private void SavePlayerData ()
        {
            if (isInited) {
                playerDataManager.SavePlayerData ();
            }
        }

        /// <summary>
        /// Saves after each scene load except the loading scene itself, whose name is recognised by
        /// SceneLoaderWrapper.IsLoadingScene.
        /// </summary>
        private void OnSceneLoaded (Scene scene, LoadSceneMode loadSceneMode)
        {
            if (!SceneLoaderWrapper.IsLoadingScene (scene.name))
                SavePlayerData ();
        }

        /// <summary>
        /// The prize data is not read; a successful purchase causes a full local save followed by a
        /// cloud upload.
        /// </summary>
        private void HandleIAPSuccessSignal (IAPPrizeData iapPrizeData)
        {
            SavePlayerData ();
            SaveToCloud();
        }

        /// <summary>
        /// Quest additions and removals reuse the quest-finished path, so any change to the quest
        /// set saves both quest and state data. The id and quest arguments are ignored.
        /// </summary>
        private void HandleOnQuestAdded (string questId, Quest quest)
        {
            HandleOnQuestFinished ();
        }

        private void HandleOnQuestRemoved (string questId)
        {
            HandleOnQuestFinished ();
        }

        /// <summary>
        /// Not gated by isInited, so quest events fired during or before Initialize still save.
        /// </summary>
        private void HandleOnQuestFinished ()
        {
            playerDataManager.SavePlayerQuestData ();
            playerDataManager.SavePlayerStateData ();
        }

        private void HandleChangeDecorationSignal ()
        {
            playerDataManager.SavePlayerDecorationData ();
        }

        /// <summary>
        /// Saves on both pause and resume, since isPause is not checked.
        /// </summary>
        private void HandleApplicationPauseSignal (bool isPause)
        {
            SavePlayerData ();
        }

        /// <summary>
        /// A life change in a periodic challenge saves the challenge data and the same three
        /// watch-ads values that HandleOnIncentAdsFinished saves. The lifeId argument is unused.
        /// </summary>
        private void HandleLifeChanged (string lifeId)
        {
            SavePlayerPeriodicChallengeData ();
            playerDataManager.SaveValidWatchAdsTime ();
            playerDataManager.SaveWatchRewardAdsTryCount ();
            playerDataManager.SaveWatchRewardAdsLastChanged ();
        }

        private void HandleLevelChanged (string levelId)
        {
            SavePlayerPeriodicChallengeData ();
        }

        private void SavePlayerPeriodicChallengeData ()
        {
            playerDataManager.SavePlayerPeriodicChallengeData ();
        }

        /// <summary>
        /// Uploads a snapshot of the whole local player data, taken as JSON from
        /// LoadLocalPlayerDataJSON at call time, under the fixed key "CloudSave". Many handlers
        /// call this, so it runs often.
        /// </summary>
        private void SaveToCloud ()
        {
            cloudSaveService.SaveToCloud ("CloudSave", playerDataManager.LoadLocalPlayerDataJSON (), result => {
                // Both success and failure are only logged, and only in debug builds; a failed
                // upload is not retried here.
                if (result.IsSuccess) {
                    if (Debug.isDebugBuild)
                        Debug.Log ("Save To Cloud Done");
                } else if (Debug.isDebugBuild)
                    Debug.Log ("Save To Cloud Error : " + result.ErrorMessage);
            });
        }

        /// <summary>
        /// Submits the current level, cast to int, as the leaderboard score.
        /// </summary>
        private void SaveLastClearedLevel ()
        {
            // SaveScore returns an observable. The log runs for each result it emits, and no error
            // callback is supplied.
            socialService.SaveScore((int)playerStateData.level.Value)
            .Subscribe (res => {
                Debug.Log ("Successfully saved player level to leaderboard");
            });
        }

        /// <summary>
        /// Saves the rewarded-ad timing and try-count values after an incentivised ad. The int
        /// argument is not used.
        /// </summary>
        private void HandleOnIncentAdsFinished (int val)
        {
            playerDataManager.SaveValidWatchAdsTime ();
            playerDataManager.SaveWatchRewardAdsTryCount ();
            playerDataManager.SaveWatchRewardAdsLastChanged ();
        }
    }
}
