/*
 * Holds loaded player, IAP, announcement, level manifest and match-three event data, together with
 * the reactive values and widget collections that observers subscribe to. Two announcement queues
 * feed the single currentAnnouncement: Apply shows the head and Dequeue drops it, so the next one
 * is shown by dequeuing and then applying again. Widgets go into per-kind reactive collections,
 * and RefreshWidget rebuilds the combined widgetList from them, filtered by BookKeepingPlayerData
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingLoadData
    {
        [Inject] PlayerDataManager playerDataManager;
        [Inject] PlayerLevelProgressSystem playerLevelProgressSystem;
        [Inject] PlayerIAPDataMutator playerIAPDataMutator;
        [Inject] private BookKeepingPlayerData bookKeepingPlayerData;

        #region Player Data
        public bool playerDataLoadedProperly;
        public PlayerData cloudPlayerData;
        public bool cloudPlayerDataConflict;
        #endregion
        
        #region IAP
        public List<OfferBundle> iapScheduleOnlineData;
        public List<OfferBundle> iapOnlineScheduleQueueData;
        public List<OfferBundle> iapScheduleQueueData;
        public List<OfferBundle> localOfferBundleData;
        /// <summary>
        /// Setting Value notifies UniRx subscribers only when the new offer differs from the
        /// current one.
        /// </summary>
        public ReactiveProperty<OfferBundle> currentIAPOffer;
        #endregion
        public GameState lastGameState;
        
        #region Announcement
        public AnnouncementData announcementData;
        public AnnouncementData localAnnouncementData;
        /// <summary>
        /// One slot shared by both announcement queues; whichever Apply method ran last decides
        /// what it holds.
        /// </summary>
        public ReactiveProperty<Announcement> currentAnnouncement;
        #endregion
        
        #region IAP And Announcement
        public ReactiveCollection<WidgetViewModelData> widgetIapOfferList;
        public ReactiveCollection<WidgetViewModelData> widgetGetRewardList;
        public ReactiveCollection<WidgetViewModelData> widgetPeriodicChallengeList;
        public ReactiveCollection<WidgetViewModelData> widgetWinStreakRewardList;
        /// <summary>
        /// The combined list that RefreshWidget clears and refills from the four per-kind lists
        /// above.
        /// </summary>
        public ReactiveCollection<WidgetViewModelData> widgetList;
        #endregion

        #region LevelScroll
        public List<LevelDataManifestModel> levelDataManifestContainer;
        #endregion

        #region Match Three
        public string currentBloomTheFlowerWinStreakId;
        public WinStreakRewardActionData bloomTheFlowerWinStreakData;
        
        public string currentGownEventId;
        public WinLevelRewardActionData gownEventData;
        #endregion

        public bool IsAnnouncementDataExists
        {
            get { return announcementData != null && announcementData.Count > 0; }
        }
        
        public bool IsLocalAnnouncementDataExists
        {
            get { return localAnnouncementData != null && localAnnouncementData.Count > 0; }
        }

        /// <summary>
        /// These two flags depend only on whether the action data is set, not on the id strings;
        /// Init resets both to null.
        /// </summary>
        public bool IsWinStreakExists
        {
            get { return bloomTheFlowerWinStreakData != null; }
        }
        
        public bool IsWinLevelRewardExists
        {
            get { return gownEventData != null; }
        }
        
        public BookKeepingLoadData()
        {
            Init();
        }

        /// <summary>
        /// Public, so it can be called again to discard loaded data. It replaces every collection
        /// with a new instance, so subscriptions to the old reactive objects stop receiving
        /// changes.
        /// </summary>
        public void Init()
        {
            iapScheduleQueueData = new List<OfferBundle>();
            iapOnlineScheduleQueueData = new List<OfferBundle>();
            localOfferBundleData = new List<OfferBundle>();
            iapScheduleOnlineData = new List<OfferBundle>();
            currentIAPOffer = new ReactiveProperty<OfferBundle>();
            currentAnnouncement = new ReactiveProperty<Announcement>();
            announcementData = new AnnouncementData();
            localAnnouncementData = new AnnouncementData();
            lastGameState = GameState.ON_START;
            widgetIapOfferList = new ReactiveCollection<WidgetViewModelData>();
            widgetGetRewardList = new ReactiveCollection<WidgetViewModelData>();
            widgetPeriodicChallengeList = new ReactiveCollection<WidgetViewModelData>();
            widgetWinStreakRewardList = new ReactiveCollection<WidgetViewModelData>();
            widgetList = new ReactiveCollection<WidgetViewModelData>();

            currentBloomTheFlowerWinStreakId = string.Empty;
            bloomTheFlowerWinStreakData = null;
            
            currentGownEventId = String.Empty;
            gownEventData = null;
        }

        public void SetCurrentIapOffer(OfferBundle offerBundle)
        {
            currentIAPOffer.Value = offerBundle;
        }
        
        public string GetCurrentIAPOfferBundleId()
        {
            if (currentIAPOffer == null)
            {
                return String.Empty;       
            }

            if (currentIAPOffer.Value == null)
            {
                return String.Empty;       
            }

            return currentIAPOffer.Value.iapID;
        }
        
        /// <summary>
        /// Shows the head without removing it, so calling it twice shows the same announcement; an
        /// empty queue clears the current one.
        /// </summary>
        public void ApplyAnnouncement()
        {
            if (announcementData.Count > 0)
            {
                currentAnnouncement.Value = announcementData[0];
            }
            else
            {
                currentAnnouncement.Value = null;
            }
        }

        /// <summary>
        /// Removes the head but leaves currentAnnouncement on the removed item, so call
        /// ApplyAnnouncement afterwards to show the next one. The current announcement is cleared
        /// only when the queue is already empty.
        /// </summary>
        public void DequeueAnnouncement()
        {
            if (announcementData.Count > 0)
            {
                announcementData.RemoveAt(0);
            }
            else
            {
                currentAnnouncement.Value = null;
            }
        }
        
        /// <summary>
        /// Same rules as ApplyAnnouncement for the local queue, writing to the same
        /// currentAnnouncement slot.
        /// </summary>
        public void ApplyLocalAnnouncement()
        {
            if (localAnnouncementData.Count > 0)
            {
                currentAnnouncement.Value = localAnnouncementData[0];
            }
            else
            {
                currentAnnouncement.Value = null;
            }
        }
        
        public void DequeueLocalAnnouncement()
        {
            if (localAnnouncementData.Count > 0)
            {
                localAnnouncementData.RemoveAt(0);
            }
            else
            {
                currentAnnouncement.Value = null;
            }
        }

        /// <summary>
        /// Keeps the widget while the offer's date is still valid and its purchase count still
        /// allows buys. Otherwise it removes the first widget in widgetIapOfferList that Equals the
        /// bundle, and widgetList shows this only after RefreshWidget.
        /// </summary>
        public void RevalidateIAPWidget(OfferBundle offerBundle)
        {
            if (playerIAPDataMutator.IapOfferBundle_CheckIsIapDateStillValid(offerBundle) &&
                playerIAPDataMutator.IsBuyIAPCountValid(offerBundle))
            {
                return;
            }

            for (int i = 0; i < widgetIapOfferList.Count; i++)
            {
                var widgetOfferBundle = widgetIapOfferList[i];
                if (widgetOfferBundle.Equals(offerBundle))
                {
                    widgetIapOfferList.RemoveAt(i);
                    // Stops after one removal, so the loop never continues over indices shifted
                    // down by RemoveAt.
                    break;
                }
            }
        }

        /// <summary>
        /// The action data must be a WinStreakRewardActionData, or the cast throws
        /// InvalidCastException. The widget ID is the announcement id, which is the id
        /// RemoveWinStreakWidget matches.
        /// </summary>
        public void AddWinStreakWidget(Announcement announcement)
        {
            WinStreakRewardActionData winStreakRewardActionData  = (WinStreakRewardActionData)announcement.GetAction().actionData;
            widgetWinStreakRewardList.Add(new WidgetViewModelData(announcement.GetId(), true, winStreakRewardActionData.expiryDate, WidgetType.WIN_STREAK_REWARD));
        }

        public void RemoveWinStreakWidget(string id)
        {
            // Searches a ToList copy and removes only the first widget with that ID; an unknown id
            // changes nothing.
            WidgetViewModelData a = widgetWinStreakRewardList.ToList().Find(x => x.ID.Equals(id));
            if (a != null)
            {
                widgetWinStreakRewardList.Remove(a);
            }
        }
        
        public void AddRewardWidget(Announcement announcement)
        {
            // Throws InvalidCastException unless the action data is a GetRewardActionData.
            GetRewardActionData getRewardActionData  = (GetRewardActionData) announcement.GetAction().actionData;
            widgetGetRewardList.Add(new RewardWidgetViewModelData(announcement, getRewardActionData));
        }
        
        public void AddPeriodicChallengeWidget(Announcement announcement)
        {
            // The widget is keyed by the configured periodic challenge id, not by the announcement
            // id, so RemovePeriodicChallengeWidget must be given the challenge id.
            PeriodicChallengeActionData periodicChallengeActionData  = (PeriodicChallengeActionData) announcement.GetAction().actionData;
            widgetPeriodicChallengeList.Add(new WidgetViewModelData(periodicChallengeActionData.periodicChallengeData.configData.periodicChallengeId, true, periodicChallengeActionData.ExpiryDate, WidgetType.PERIODIC_CHALLENGE));
        }

        public void RemovePeriodicChallengeWidget(string id)
        {
            WidgetViewModelData a = widgetPeriodicChallengeList.ToList().Find(x => x.ID.Equals(id));
            if (a != null)
            {
                widgetPeriodicChallengeList.Remove(a);
            }
        }

        public void AddIapOfferWidget(OfferBundle offerBundle)
        {
            // The widget's end date is computed by the IAP mutator for this bundle.
            DateTime endDate = playerIAPDataMutator.IapOffer_GetEndDate(offerBundle);
            widgetIapOfferList.Add(new IapOfferWidgetViewModelData(offerBundle, endDate));
        }
        
        /// <summary>
        /// Rebuilds widgetList in a fixed order: periodic challenges, announcement rewards, IAP
        /// offers, then win streak rewards. IAP offers are always included; each other kind appears
        /// only when its BookKeepingPlayerData flag is true. Clearing first keeps repeated calls
        /// from duplicating entries, and observers see the clear and each add as separate changes.
        /// </summary>
        public void RefreshWidget()
        {
            widgetList.Clear();

            if (bookKeepingPlayerData.ShouldShowPeriodicChallenge)
            {
                for (int i = 0; i < widgetPeriodicChallengeList.Count; i++)
                {
                    widgetList.Add(widgetPeriodicChallengeList[i]);
                }
            }

            if (bookKeepingPlayerData.ShouldShowAnnouncementReward)
            {
                for (int i = 0; i < widgetGetRewardList.Count; i++)
                {
                    widgetList.Add(widgetGetRewardList[i]);
                }   
            }

            for (int i = 0; i < widgetIapOfferList.Count; i++)
            {
                widgetList.Add(widgetIapOfferList[i]);
            }

            if (bookKeepingPlayerData.ShouldShowWinStreakBuff)
            {
                for (int i = 0; i < widgetWinStreakRewardList.Count; i++)
                {
                    widgetList.Add(widgetWinStreakRewardList[i]);
                }
            }
        }
        
    }
}
