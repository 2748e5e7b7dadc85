/*
 * Writes the injected quest state. Active and finished quest ids are string collections that can
 * be replaced whole or edited one id at a time. Single values hold the previous quest, an unseen
 * finished quest and the day a quest was last shown. Unseen new quests are kept as a collection of
 * ids. That day is stored as the bookkeeping analytics day count, not as a date.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes {
	using CodeStage.AntiCheat.ObscuredTypes;

	public class PlayerQuestDataMutator {

		#region Zenject Injection
		[Zenject.Inject]
		private PlayerQuestData playerQuestData;

		[Zenject.Inject]
		private BookKeepingAnalyticsData bookKeepingAnalyticsData;
		#endregion

		#region public void
		public void SetActiveQuest (ObscuredStringReactiveCollection val){
			playerQuestData.activeQuest = val; 
		}

		public void SetActiveQuest (List<string> val){
			playerQuestData.activeQuest = new ObscuredStringReactiveCollection(val);
		}

		public void AddActiveQuest(string val){
			playerQuestData.activeQuest.Add(val);
		}

		public void RemoveActiveQuest(string val){
			playerQuestData.activeQuest.Remove(val);
		}

		// FINISHED QUEST
		public void SetFinishedQuest (ObscuredStringReactiveCollection val){
			playerQuestData.finishedQuest = val;
		}

		/// <summary>
		/// A HashSet input means the finished ids arrive without duplicates.
		/// </summary>
		public void SetFinishedQuest (HashSet<string> val){
			playerQuestData.finishedQuest = new ObscuredStringReactiveCollection(val);
		}

		public void AddFinishedQuest(string val){
			playerQuestData.finishedQuest.Add(val);
		}

		public void RemoveFinishedQuest(string val){
			playerQuestData.finishedQuest.Remove(val);
		}

		//OTHER
		public void SetPreviousQuestId(string val){
			playerQuestData.previousQuestId.Value = val;
		}

        public void SetLastDayQuestShown(int val)
        {
            playerQuestData.lastDayQuestShown.Value = val;
        }

        public void SetLastDayQuestShownToCurrentDay()
        {
            // Turns the current UTC time into the analytics day index, so lastDayQuestShown stays
            // in the same day units as other day counts from that source.
            playerQuestData.lastDayQuestShown.Value = bookKeepingAnalyticsData.GetDayCount(System.DateTime.UtcNow);
        }

        public bool IsQuestFinished(string val){
			return playerQuestData.finishedQuest.Contains(val);
		}

		public void SetUnseenFinishQuestId(string val){
			playerQuestData.unseenFinishQuest.Value = val;
		}

		public void SetUnseenNewQuestId(List<string> val){
			playerQuestData.unseenNewQuest = new ObscuredStringReactiveCollection(val);
		}
		#endregion
	}
}
