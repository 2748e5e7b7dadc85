/*
 * Builds a queue of startup popups, tutorials and environment states once the UI hierarchy of the
 * "04-Environment" scene is ready, then shows them one at a time. Each Check method reads
 * bookkeeping, player and system data and may enqueue a UIQueueData with two callbacks: one runs
 * when the item is dequeued, usually subscribing a listener to the UI state changed signal, and
 * one runs just before the next item is dequeued, usually unsubscribing it. The listeners call
 * DequeueUIData when the player leaves the item's window, which moves the queue on. Items are
 * shown in the order the Check methods are called in Init.
 */
using static Fentaza.Dreamscapes.AnalyticsConst;
using DG.Tweening;
using Dreamscapes;
using Dreamscapes.Quest;
using System;
using System.Collections.Generic;
using System.Linq;
// using Fentaza.Dreamscapes.AchievementSystem;
// using Fentaza.Dreamscapes.ActionData;
// using Fentaza.Dreamscapes.Data;
using Fentaza.Dreamscapes.Environment;
// using Fentaza.Dreamscapes.GameCharacter.Bee;
// using Fentaza.Dreamscapes.GlobalRewardSystem;
// using Fentaza.Dreamscapes.Rewards;
using Fentaza.Dreamscapes.Tutorial;
// using Fentaza.Dreamscapes.UI.Announcement;
// using Fentaza.Dreamscapes.UI.Currency;
// using Fentaza.Dreamscapes.UI.Data;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    /// <summary>
    /// Holds the queue and the one item being shown. Signal handlers compare the UI model's
    /// previous or active state against that item to decide when it is finished.
    /// </summary>
    public class MainMenuWindowGroupViewController : MonoBehaviour
    {
        /// <summary>
        /// Its prevState and activeState names are compared against the current item's state by
        /// every UI state handler.
        /// </summary>
        [Inject]
        private UIModel _uiModel;
        [Inject]
        private UIEvent _uiEvent;
        [Inject]
        private QuestSystem _questSystem;
        [Inject]
        private UIModelStateChangedSignal _uiModelStateChangedSignal;
        /// <summary>
        /// Receives ENVIRONMENT queue items and, for players above level 1, the Default state set
        /// directly without queueing.
        /// </summary>
        [InjectOptional]
        private EnvironmentStateHandler environmentStateHandler;
        /// <summary>
        /// Activated and asked for the tutorial sequence of the player's current level during Init.
        /// </summary>
        [InjectOptional]
        private EnvironmentTutorialController environmentTutorialController;
        [Inject]
        private PlayerDataManager playerDataManager;
        [Inject]
        private PlayerStateData playerStateData;
        [Inject]
        private PlayerStateDataMutator playerStateDataMutator;
        [Inject]
        private PlayerQuestDataMutator playerQuestDataMutator;
        [Inject]
        private PlayerSaveMetaData playerSaveMetaData;
        [Inject]
        private BookKeepingLoadData bookKeepingLoadData;
        [Inject]
        private BookKeepingPlayerData bookKeepingPlayerData;
        [Inject]
        private BookKeepingQuestData bookKeepingQuestData;
        [Inject]
        private BookKeepingAnalyticsData bookKeepingAnalyticsData;
        [Inject]
        private BookKeepingMiscData bookKeepingMiscData;
        [Inject]
        private BookKeepingUiData bookKeepingUiData;
        [Inject]
        private BookKeepingUIWinLevelData bookKeepingUIWinLevelData;
        [Inject]
        private BookKeepingDailyRewardData bookKeepingDailyRewardData;
        [Inject]
        private BookKeepingDailyDealData bookKeepingDailyDealData;

        [Inject]
        private PlayerLevelProgressSystem playerLevelProgressSystem;
        [Inject]
        private PeriodicChallengeSystem periodicChallengeSystem;
        [Inject]
        private GlobalWinStreakRewardSystem globalWinStreakRewardSystem;
        [Inject]
        private GlobalWinLevelRewardSystem globalWinLevelRewardSystem;
        [Inject]
        SegmentedOfferSystem segmentedOfferSystem;
        [Inject]
        private SegmentedOfferStore segmentedOfferStore;

        /// <summary>
        /// Subscribed only while a FIRST_QUEST or SECOND_QUEST tutorial item is current, so that
        /// closing a dialogue advances the queue.
        /// </summary>
        [InjectOptional]
        private CloseDialogueSignal closeDialogueSignal;
        [InjectOptional]
        private EnvironmentSignal.ChangeDecorationSignal changeDecorationSignal;
        [Inject]
        private GlobalSignal.IAPOfferSignal iapOfferSignal;
        /// <summary>
        /// Fired when the FirstInit environment item is dequeued, for players at level 1 or below.
        /// </summary>
        [Inject]
        private GlobalSignal.FirstDialogueStartSignal firstDialogueSignal;

        /// <summary>
        /// Created fresh in Init. FIFO order means items are shown in the order the Check methods
        /// enqueue them.
        /// </summary>
        private Queue<UIQueueData> queueData;
        /// <summary>
        /// The item on display, or null once the queue has run dry. Most handlers ignore signals
        /// while it is null.
        /// </summary>
        private UIQueueData currentUIQueueData;

        /// <summary>
        /// Subscribes to the hierarchy event only when the active scene is named "04-Environment".
        /// In any other scene Init never runs and queueData stays null.
        /// </summary>
        private void OnEnable()
        {
            //Check if 04-Environment exists
            if (SceneManager.GetActiveScene().name.Equals("04-Environment"))
                UIHierarchyGenerator.onUIHierarchyFinished += Init;
        }

        /// <summary>
        /// Unsubscribes before doing anything else, so the queue is built at most once per
        /// subscription even if the event is raised again. The checks must run before InitQueue,
        /// because InitQueue shows the first item immediately.
        /// </summary>
        private void Init()
        {
            //Unsubscribe from this event
            UIHierarchyGenerator.onUIHierarchyFinished -= Init;

            //Initialize queue first
            queueData = new Queue<UIQueueData>();

            //Check any first Time data
            CheckInitialLevelConversation();
            // Runs after the first-level check, so a FirstInit environment item is queued ahead of
            // any tutorial item.
            CheckEnvrionmentTutorial();

            //Check any data that may opened from afk and need to be checked before new activation to handle logic display
            CheckQuestWindow();

            //Check Local Announcement Data
            CheckLocalAnnouncementData();

            //Check Announcement Data
            CheckAnnouncementData();

            //Check daily reward data
            CheckDailyReward();

            //Check iap offer
            CheckIapOfferData();

            //Check rating window
            CheckRateUsWindow();

            //Check lives empty
            CheckEmptyLives();

            //Check win and expired period challenge
            CheckWinPeriodicChallenge();
            CheckExpiredPeriodicChallenge();

            //Check win streak
            CheckWinStreakBuff();

            //Check win level gown result
            CheckWinLevelGownResult();

            //Check daily deal
            CheckDailyDeal();

            //Refresh widget data
            RefreshWidgetData();

            //Start queue
            InitQueue();
        }

        #region Dequeue data

        /// <summary>
        /// Generic advance handler used by most UI items. It moves on when a PopState leaves the
        /// current item's state. For example, with the Lives window current, closing it pops back
        /// with prevState Lives, and the next item is shown.
        /// </summary>
        private void HandleUIStateChanged(EnumButtonBehavior buttonBehavior, EnumState newState)
        {
            if (this.currentUIQueueData != null)
            {
                bool isGoingToPreviousState = (buttonBehavior == EnumButtonBehavior.PopState);
                bool isMatchWithPreviousState = (currentUIQueueData.enumState == _uiModel.prevState.Name);

                //Check if the active UI match
                if (isGoingToPreviousState)
                    if (isMatchWithPreviousState)
                        DequeueUIData();
            }
        }

        /// <summary>
        /// Passed as the dequeue callback of most UI items, paired with UnlistenToUIStateChanged as
        /// their before-dequeue callback. The previous item's unsubscribe runs before the next item
        /// subscribes, so this handler is registered once per item.
        /// </summary>
        private void ListenToUIStateChanged()
        {
            _uiModelStateChangedSignal.Listen(HandleUIStateChanged);
        }

        private void UnlistenToUIStateChanged()
        {
            _uiModelStateChangedSignal.Unlisten(HandleUIStateChanged);
        }

        /// <summary>
        /// Any dialogue close advances the queue; the dialogue id and the skipped flag are not
        /// checked.
        /// </summary>
        private void HandleDialogueClosed(string dialogueId, bool skipped)
        {
            DequeueUIData();
        }


        private void ListenToDialogueClosed()
        {
            closeDialogueSignal.Listen(HandleDialogueClosed);
        }

        private void UnlistenToDialogueClosed()
        {
            closeDialogueSignal.Unlisten(HandleDialogueClosed);
        }

        /// <summary>
        /// Advances when a PopState leaves the DecorateEdit state, which ends the EDIT_DECORATION
        /// tutorial item. Unlike the other handlers it does not check currentUIQueueData.
        /// </summary>
        private void HandleEditModeDone(EnumButtonBehavior buttonBehavior, EnumState newState)
        {
            bool isGoingToPreviousState = (buttonBehavior == EnumButtonBehavior.PopState);
            bool isDecorateEdit = (_uiModel.prevState.Name == EnumState.DecorateEdit);

            //Check if the active UI match
            if (isGoingToPreviousState)
                if (isDecorateEdit)
                    DequeueUIData();
        }

        /// <summary>
        /// Subscribes HandleEditModeDone, the handler that finishes the decoration edit tutorial.
        /// </summary>
        private void ListenToTutorialClear()
        {
            _uiModelStateChangedSignal.Listen(HandleEditModeDone);
        }

        private void UnlistenToTutorialClear()
        {
            _uiModelStateChangedSignal.Unlisten(HandleEditModeDone);
        }

        #endregion Dequeue data

        #region Enqueue and dequeue data

        /// <summary>
        /// Helper method to add a data to the queue.
        /// </summary>
        /// <param name="uiQueueData">The UI data to be added.</param>
        /// <param name="OnBeforeDequeue">Called before the next data is dequeued.</param>
        /// <param name="OnDequeue">Called when this data is dequeued.</param>
        private void EnqueueData(UIQueueData uiQueueData, Action OnBeforeDequeue = null, Action OnDequeue = null)
        {
            // Stores both callbacks on the item itself, so DequeueUIData can run them later
            // without looking anything up.
            uiQueueData.SetDequeueAction(OnBeforeDequeue, OnDequeue);
            queueData.Enqueue(uiQueueData);
        }

        /// <summary>
        /// Helper method to initiate the queue.
        /// </summary>
        /// <returns>The observable.</returns>
        private IObservable<Unit> InitQueue()
        {
            // Shows the first item. The returned completed observable is discarded by Init.
            DequeueUIData();
            return Observable.ReturnUnit();
        }

        /// <summary>
        /// Initiates the next data's action.
        /// </summary>
        private void DequeueUIData()
        {
            // With an empty queue, only currentUIQueueData is cleared. The last item's
            // before-dequeue callback is not run in that case.
            if (queueData.Count > 0)
            {
                //Execute last data's action first
                if (currentUIQueueData != null)
                    currentUIQueueData.ExecuteBeforeDequeueAction();

                //Get next data
                this.currentUIQueueData = queueData.Dequeue();
                Debug.LogFormat("<color=\"yellow\">UI DEQUEUED : {0}-{1}</color>",
                    currentUIQueueData.enumButtonBehaviour, currentUIQueueData.enumState);

                //Execute the enqueued data's action
                currentUIQueueData.ExecuteDequeueAction();

                // UI items trigger a state change through the UI event and ENVIRONMENT items
                // change the environment state. Items of any other type only run their callbacks.
                // The dequeue callback has already run at this point, so listeners it subscribes
                // are in place before the state change is triggered.
                switch (currentUIQueueData.uiQueueType)
                {
                    case UIQueueType.UI:
                        _uiEvent.TriggerChangeActiveState(currentUIQueueData.enumButtonBehaviour, currentUIQueueData.enumState);
                        break;

                    case UIQueueType.ENVIRONMENT:
                        environmentStateHandler.ChangeState(currentUIQueueData.environmentState);
                        break;
                }


            }
            else
                currentUIQueueData = null;
        }

        #endregion Enqueue and dequeue data

        #region Queued functions

        /// <summary>
        /// Level 1 or below queues the FirstInit environment state and fires the first dialogue
        /// signal when it is shown. Higher levels switch to the Default environment state at once,
        /// with nothing queued.
        /// </summary>
        private void CheckInitialLevelConversation()
        {
            if (playerLevelProgressSystem.GetLevelValue() <= 1)
            {
                EnqueueData(new UIQueueData(EnvironmentStates.FirstInit), null, () =>
                {
                    firstDialogueSignal.Fire();
                });
            }
            else
            {
                environmentStateHandler.ChangeState(EnvironmentStates.Default);
            }
        }

        /// <summary>
        /// Activates the tutorial controller and, if the current level has an unfinished tutorial,
        /// maps its sequence name through the analytics dictionary. FIRST_QUEST and SECOND_QUEST
        /// advance on dialogue close. EDIT_DECORATION advances on leaving DecorateEdit. Any other
        /// name enqueues nothing. Each item subscribes its listener before auto-starting the
        /// tutorial.
        /// </summary>
        private void CheckEnvrionmentTutorial()
        {
            environmentTutorialController.Activate();
            if (environmentTutorialController.HasUndoneTutorial(playerLevelProgressSystem.GetLevelValue()))
            {
                EnvironmentTutorialSequenceData environmentTutorialSequenceData = environmentTutorialController.GetTutorialSequence(playerLevelProgressSystem.GetLevelValue());
                string tutorialName = AnalyticsConst.TranslateString.EnvironmentTutorialDictionary[environmentTutorialSequenceData.name];
                if (Debug.isDebugBuild)
                    Debug.Log("Starting Tutorial " + tutorialName);

                if (tutorialName.Equals("FIRST_QUEST") || tutorialName.Equals("SECOND_QUEST"))
                {
                    EnqueueData(new UIQueueData(), () =>
                    {
                        UnlistenToDialogueClosed();
                    }, () =>
                    {
                        ListenToDialogueClosed();
                        environmentTutorialController.TriggerAutoStartTutorial();
                    });
                }
                else if (tutorialName.Equals("EDIT_DECORATION"))
                {
                    EnqueueData(new UIQueueData(), () =>
                    {
                        UnlistenToTutorialClear();
                    }, () =>
                    {
                        ListenToTutorialClear();
                        environmentTutorialController.TriggerAutoStartTutorial();
                    });
                }

            }

        }

        /// <summary>
        /// Queues the quest encyclopedia only when the bookkeeping flag is set, the last game ended
        /// in ON_WIN and the quest system has enough dust. The last-shown day is recorded at check
        /// time, not when the window actually opens.
        /// </summary>
        private void CheckQuestWindow()
        {
            //Check if the player has collected a walkover quest or has any first time quest collect?
            if (bookKeepingQuestData.ShouldShowQuestWindow()) //Show quest window
            {
                int currentLevelIndex = playerLevelProgressSystem.GetLevelValue();
                GameState gameState = bookKeepingLoadData.lastGameState;

                //Check if the last game state is on win
                if (gameState != GameState.ON_WIN)
                    return;
                else if (_questSystem.IsDustEnough())
                {
                    //Open the quest window
                    playerQuestDataMutator.SetLastDayQuestShownToCurrentDay();
                    EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.Encyclopedia_Quest), UnlistenToUIStateChanged, ListenToUIStateChanged);
                }
            }
        }

        /// <summary>
        /// Queues the cloud save synchronization window when a cloud player data conflict was
        /// flagged during loading.
        /// </summary>
        private void CheckPlayerDataConflict()
        {
            if (bookKeepingLoadData.cloudPlayerDataConflict)
            {
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.Cloud_Save_Synchronization), UnlistenToUIStateChanged, ListenToUIStateChanged);
            }
        }

        /// <summary>
        /// A single queue item covers every pending local announcement.
        /// LocalAnnouncement_HandleChangeActiveWindow cycles through them by reopening the same
        /// state. The first announcement is applied when the item is dequeued.
        /// </summary>
        private void CheckLocalAnnouncementData()
        {
            //Check if the local announcement data is exists
            if (bookKeepingLoadData.IsLocalAnnouncementDataExists)
            {
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.MainMenu_Announcement), () =>
                {
                    _uiModelStateChangedSignal.Unlisten(LocalAnnouncement_HandleChangeActiveWindow);
                },
                () =>
                {
                    bookKeepingLoadData.ApplyLocalAnnouncement();
                    _uiModelStateChangedSignal.Listen(LocalAnnouncement_HandleChangeActiveWindow);
                });
            }
        }

        /// <summary>
        /// Entering the item's state applies the current local announcement. Leaving it removes
        /// that announcement and either reopens the window for the next one or advances the queue.
        /// For example, with two announcements: the first is applied and closed, then removed; one
        /// remains, so GoToState reopens the window and this handler applies the second. Closing
        /// that removes it, none remain, and the queue moves on.
        /// </summary>
        private void LocalAnnouncement_HandleChangeActiveWindow(EnumButtonBehavior buttonBehavior, EnumState newState)
        {
            if (this.currentUIQueueData != null)
            {
                bool isGoingToPreviousState = (buttonBehavior == EnumButtonBehavior.PopState);
                bool isMatchWithPreviousState = (currentUIQueueData.enumState == _uiModel.prevState.Name);

                bool isGoingToState = (buttonBehavior == EnumButtonBehavior.GoToState);
                bool isMatchWithCurrentState = (currentUIQueueData.enumState == _uiModel.activeState.Name);
                // Comparing against false is the same as requiring the active state to match the
                // item.
                if (isGoingToState && isMatchWithCurrentState != false)
                {
                    bookKeepingLoadData.ApplyLocalAnnouncement();
                }
                //Check if the active UI match
                else if (isGoingToPreviousState)
                {
                    if (isMatchWithPreviousState)
                    {
                        bookKeepingLoadData.DequeueLocalAnnouncement();

                        //Check if this ui is the last one
                        if (!bookKeepingLoadData.IsLocalAnnouncementDataExists)
                        {
                            bookKeepingLoadData.DequeueLocalAnnouncement();
                            DequeueUIData();
                        }
                        else
                            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Announcement);
                    }
                }
            }
        }

        /// <summary>
        /// Shown only when the player flag allows announcements and announcement data exists. Both
        /// announcement items use MainMenu_Announcement, but each handler is unsubscribed before
        /// the next item subscribes its own.
        /// </summary>
        private void CheckAnnouncementData()
        {
            //Check if the player should be shown with the announcement
            if (bookKeepingPlayerData.ShouldShowAnnouncement && bookKeepingLoadData.IsAnnouncementDataExists)
            {
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.MainMenu_Announcement), () =>
                {
                    _uiModelStateChangedSignal.Unlisten(Announcement_HandleUIStateChanged);
                },
                () =>
                {
                    bookKeepingLoadData.ApplyAnnouncement();
                    _uiModelStateChangedSignal.Listen(Announcement_HandleUIStateChanged);
                });
            }
        }

        /// <summary>
        /// Same cycle as the local announcement handler, for server announcements. Entering applies
        /// the current one, and leaving removes it and reopens the window until none remain.
        /// </summary>
        private void Announcement_HandleUIStateChanged(EnumButtonBehavior buttonBehavior, EnumState newState)
        {
            if (this.currentUIQueueData != null)
            {
                bool isGoingToPreviousState = (buttonBehavior == EnumButtonBehavior.PopState);
                bool isMatchWithPreviousState = (currentUIQueueData.enumState == _uiModel.prevState.Name);

                bool isGoingToState = (buttonBehavior == EnumButtonBehavior.GoToState);
                bool isMatchWithCurrentState = (currentUIQueueData.enumState == _uiModel.activeState.Name);
                if (isGoingToState && isMatchWithCurrentState != false)
                {
                    bookKeepingLoadData.ApplyAnnouncement();
                }
                //Check if the active UI match
                else if (isGoingToPreviousState)
                {
                    if (isMatchWithPreviousState)
                    {
                        bookKeepingLoadData.DequeueAnnouncement();

                        //Check if this ui is the last one
                        if (!bookKeepingLoadData.IsAnnouncementDataExists)
                        {
                            // On the last announcement, ApplyAnnouncement is called once more
                            // before the queue advances.
                            bookKeepingLoadData.ApplyAnnouncement();
                            DequeueUIData();
                        }
                        else
                            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Announcement);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the IAP widget list from scratch on each call. An offer already shown this
        /// session only gets its widget. A new offer is queued as a popup, and the session record,
        /// show time, current offer and widget are set when the popup is dequeued, not at check
        /// time.
        /// </summary>
        private void CheckIapOfferData()
        {
            OfferBundle activeOffer = segmentedOfferSystem.GetActiveOffer();
            if (activeOffer != null)
                Debug.Log("--- " + activeOffer.ID);
            bookKeepingLoadData.widgetIapOfferList.Clear();
            if (activeOffer != null)
            {
                if (segmentedOfferStore.shownOfferBundleInThisSession != null && activeOffer.ID == segmentedOfferStore.shownOfferBundleInThisSession.ID) //offer already shown this session
                {
                    bookKeepingLoadData.AddIapOfferWidget(activeOffer);
                }
                else //offer not shown this session
                {
                    EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.IAP_SpecialOffer), () =>
                    {
                        _uiModelStateChangedSignal.Unlisten(SpecialOffer_HandleUIStateChanged);
                    },
                    () =>
                    {
                        segmentedOfferStore.shownOfferBundleInThisSession = activeOffer;
                        segmentedOfferStore.lastTimeShowOffer = System.DateTime.UtcNow;
                        bookKeepingLoadData.SetCurrentIapOffer(activeOffer);
                        bookKeepingLoadData.AddIapOfferWidget(activeOffer);
                        _uiModelStateChangedSignal.Listen(SpecialOffer_HandleUIStateChanged);
                    });
                }
            }
        }

        /// <summary>
        /// Fires an OFFER_VIEW analytics signal when the special offer state becomes active. The
        /// segment is the active offer's ID and the offer ID comes from the bookkeeping current
        /// offer. Leaving the state advances the queue.
        /// </summary>
        private void SpecialOffer_HandleUIStateChanged(EnumButtonBehavior buttonBehavior, EnumState newState)
        {
            if (this.currentUIQueueData != null)
            {
                bool isGoingToPreviousState = (buttonBehavior == EnumButtonBehavior.PopState);
                bool isMatchWithPreviousState = (currentUIQueueData.enumState == _uiModel.prevState.Name);

                bool isGoingToState = (buttonBehavior == EnumButtonBehavior.GoToState);
                bool isMatchWithCurrentState = (currentUIQueueData.enumState == _uiModel.activeState.Name);
                if (isGoingToState && isMatchWithCurrentState != false)
                {
                    string segment = segmentedOfferSystem.GetActiveOffer().ID;
                    iapOfferSignal.Fire(new IAPOfferData(IAPOfferType.OFFER_VIEW, segment, bookKeepingLoadData.currentIAPOffer.Value.ID));
                }
                //Check if the active UI match
                else if (isGoingToPreviousState)
                {
                    if (isMatchWithPreviousState)
                    {
                        DequeueUIData();
                    }
                }
            }

        }

        /// <summary>
        /// Queued only for players who have never rated, after a game that ended in ON_WIN, and
        /// when the misc bookkeeping allows it.
        /// </summary>
        private void CheckRateUsWindow()
        {
            //Check if the player have rated.
            if (!playerSaveMetaData.everRateus.Value)
            {
                GameState gameState = bookKeepingLoadData.lastGameState;
                //Check if the last game state is on win
                if (gameState != GameState.ON_WIN)
                    return;

                //Check if the player should be shown with the rate me
                if (bookKeepingMiscData.ShouldShowRateUs())
                    EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.MainMenu_RateUs), UnlistenToUIStateChanged, ListenToUIStateChanged);
            }
        }

        /// <summary>
        /// Only ON_PLAYER_CHOOSE and ON_LOSE lead to the lives window, and only when lives are
        /// empty. Every other last game state enqueues nothing.
        /// </summary>
        private void CheckEmptyLives()
        {
            switch (bookKeepingLoadData.lastGameState)
            {
                case GameState.ON_PLAYER_CHOOSE:
                case GameState.ON_LOSE:
                    //Check if the player lives is empty
                    if (bookKeepingPlayerData.IsPlayerLifeEmpty)
                        EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.Lives), UnlistenToUIStateChanged, ListenToUIStateChanged);
                    break;
            }
        }

        /// <summary>
        /// Moves the won challenge into the current slot and clears the won slot at check time, so
        /// the challenge menu opened later reads it from currentPeriodicChallengeData.
        /// </summary>
        private void CheckWinPeriodicChallenge()
        {
            if (periodicChallengeSystem.HasWinPeriodicChallenge)
            {
                periodicChallengeSystem.currentPeriodicChallengeData.Value = periodicChallengeSystem.lastWinPeriodicChallengeData.Value;
                periodicChallengeSystem.lastWinPeriodicChallengeData.Value = null;
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.PeriodicChallengeMenu), UnlistenToUIStateChanged, ListenToUIStateChanged);
            }
        }

        /// <summary>
        /// Called after every popup check, so its item sits at the end of the queue and the widget
        /// refresh runs once the items ahead of it have been dequeued. The empty before-dequeue
        /// callback does nothing.
        /// </summary>
        private void RefreshWidgetData()
        {
            EnqueueData(new UIQueueData(), () => { }, () =>
            {
                bookKeepingLoadData.RefreshWidget();
            });
        }

        /// <summary>
        /// Lets the periodic challenge system update its widget state first, then consumes any
        /// expired challenge into the current slot in the same way as CheckWinPeriodicChallenge.
        /// </summary>
        private void CheckExpiredPeriodicChallenge()
        {
            periodicChallengeSystem.CheckPeriodicChallengeWidget();
            if (periodicChallengeSystem.expiryPeriodicChallengeData.Value != null)
            {
                periodicChallengeSystem.currentPeriodicChallengeData.Value = periodicChallengeSystem.expiryPeriodicChallengeData.Value;
                periodicChallengeSystem.expiryPeriodicChallengeData.Value = null;
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.PeriodicChallengeMenu), UnlistenToUIStateChanged, ListenToUIStateChanged);
            }
        }

        /// <summary>
        /// Queued only after a game that ended in ON_WIN when the current streak has a reward. The
        /// reward's action data is stored in UI bookkeeping for the info window to read.
        /// </summary>
        private void CheckWinStreakBuff()
        {
            //Check if the last game state is on win
            GameState gameState = bookKeepingLoadData.lastGameState;
            if (gameState == GameState.ON_WIN && globalWinStreakRewardSystem.IsWinStreakRewardForCurrentWinStreak())
            {
                bookKeepingUiData.currentWinStreakActionData.Value = globalWinStreakRewardSystem.GetCurrentWinStreakRewardActionData();
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.WinStreak_Info), UnlistenToUIStateChanged, ListenToUIStateChanged);
            }
        }

        /// <summary>
        /// Needs both the player flag and win level reward data. A new event shows START, at most
        /// once, while the count is unfinished and the date is valid. Otherwise a completed count
        /// shows END, or an expired date shows EXPIRED. Each of those is shown only while the last
        /// cleared event id differs from the last event id, and showing it records the id as
        /// cleared. For example, once END is shown for an event, the two ids are equal and neither
        /// END nor EXPIRED is queued again for it.
        /// </summary>
        private void CheckWinLevelGownResult()
        {
            if (!bookKeepingPlayerData.ShouldShowWinLevelGown)
                return;

            if (!bookKeepingLoadData.IsWinLevelRewardExists)
                return;

            //Check if the event start or if the player is on another level
            if (bookKeepingUIWinLevelData.isNewGownEvent)
            {
                bookKeepingUIWinLevelData.isNewGownEvent = false;

                bool shouldShowStartPopup = !globalWinLevelRewardSystem.IsWinLevelCountCompleted() && bookKeepingLoadData.gownEventData.IsDateValid();
                if (shouldShowStartPopup)
                {
                    bookKeepingUIWinLevelData.currentGownResult.Value = EnumGownResult.START;
                    EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.WinLevel_Info), UnlistenToUIStateChanged, ListenToUIStateChanged);
                }
            }
            else if (globalWinLevelRewardSystem.IsWinLevelCountCompleted())
            {
                if (!playerStateData.playerGownWinLevelLastClearedEventId.Value.Equals(playerStateData.playerGownWinLevelLastEventId.Value))
                {
                    playerStateDataMutator.SetPlayerGownWinLevelLastClearedEventId(playerStateData.playerGownWinLevelLastEventId.Value);

                    //Show end popup
                    bookKeepingUIWinLevelData.currentGownResult.Value = EnumGownResult.END;
                    EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.WinLevel_Info), UnlistenToUIStateChanged, ListenToUIStateChanged);
                }
            }
            else if (!bookKeepingLoadData.gownEventData.IsDateValid() && !playerStateData.playerGownWinLevelLastClearedEventId.Value.Equals(playerStateData.playerGownWinLevelLastEventId.Value))
            {
                playerStateDataMutator.SetPlayerGownWinLevelLastClearedEventId(playerStateData.playerGownWinLevelLastEventId.Value);
                //Show expiry popup
                bookKeepingUIWinLevelData.currentGownResult.Value = EnumGownResult.EXPIRED;
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.WinLevel_Info), UnlistenToUIStateChanged, ListenToUIStateChanged);
            }
        }

        /// <summary>
        /// Separate from HandleUIStateChanged so its subscription is paired only with the daily
        /// reward item. It advances when a PopState leaves MainMenu_Reward.
        /// </summary>
        private void DailyReward_HandleUIStateChanged(EnumButtonBehavior buttonBehavior, EnumState newState)
        {
            if (currentUIQueueData != null)
            {
                bool isGoingToPreviousState = (buttonBehavior == EnumButtonBehavior.PopState);
                bool isDailyRewardShowing = (_uiModel.prevState.Name == EnumState.MainMenu_Reward);

                //Check if the active UI match
                if (isGoingToPreviousState)
                    if (isDailyRewardShowing)
                        DequeueUIData();
            }
        }

        private void DailyReward_ListenToUIStateChanged()
        {
            _uiModelStateChangedSignal.Listen(DailyReward_HandleUIStateChanged);
        }

        private void DailyReward_UnlistenToUIStateChanged()
        {
            _uiModelStateChangedSignal.Unlisten(DailyReward_HandleUIStateChanged);
        }

        /// <summary>
        /// Queued only when the level qualifies and an unseen daily reward result exists. A null
        /// result means it has already been seen.
        /// </summary>
        private void CheckDailyReward()
        {
            bool isLevelValid = this.bookKeepingDailyRewardData.IsLevelValidForDailyReward;
            bool isSeenStatusValid = this.bookKeepingDailyRewardData.unseenDailyRewardResultData != null;
            if (isLevelValid && isSeenStatusValid)
            {
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.DailyReward), DailyReward_UnlistenToUIStateChanged, DailyReward_ListenToUIStateChanged);
            }
        }

        /// <summary>
        /// Skipped when the last game state is still ON_START, when the deal window was already
        /// shown, or when every deal is purchased. Otherwise it needs a valid level and a valid
        /// deal. isUIShown is set at check time, so later calls on the same bookkeeping data do not
        /// queue the window again.
        /// </summary>
        private void CheckDailyDeal()
        {
            bool isLastGameCompleted = bookKeepingLoadData.lastGameState != GameState.ON_START;

            if (!isLastGameCompleted)
                return;

            bool isShouldNotShow = bookKeepingDailyDealData.isUIShown;
            if (isShouldNotShow)
                return;

            bool isAllDealPurchased = bookKeepingDailyDealData.IsAllDealPurchased;
            if (isAllDealPurchased)
                return;

            bool isLevelValid = this.bookKeepingDailyDealData.IsLevelValidForDailyDeal;
            bool isDealValid = bookKeepingDailyDealData.IsDailyDealValid;
            if (isLevelValid && isDealValid)
            {
                bookKeepingDailyDealData.isUIShown = true;
                EnqueueData(new UIQueueData(EnumButtonBehavior.GoToState, EnumState.DailyDeal), UnlistenToUIStateChanged, ListenToUIStateChanged);
            }
        }

        #endregion
    }
}
