/*
 * Tracks quest progress: active and finished quest ids, the previous quest id, the last day a
 * quest was shown, and the unseen finished and new quest ids. The constructor creates all of them,
 * so none is null on a fresh instance.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    [DataContract]
    public class PlayerQuestData
    {
        public const string PLAYER_ACTIVE_QUEST_KEY = "PlayerGameQuestActive";
        public const string PLAYER_FINISHED_QUEST_KEY = "PlayerGameQuestFinished";
        public const string PLAYER_PREVIOUS_QUEST_ID_KEY = "PlayerGameQuestPreviousQuest";
        public const string PLAYER_LAST_DAY_QUEST_SHOWN_KEY = "PlayerGameQuestLastDayQuestShown";
        public const string PLAYER_UNSEEN_FINISH_QUEST_KEY = "PlayerUnseenLastFinishQuest";
        public const string PLAYER_UNSEEN_NEW_QUEST_KEY = "PlayerUnseenNewQuest";

        [DataMember]
        public ObscuredStringReactiveCollection activeQuest;

        [DataMember]
        public ObscuredStringReactiveCollection finishedQuest;

        [DataMember]
        public ObscuredStringReactiveProperty previousQuestId;

        [DataMember]
        public ObscuredIntReactiveProperty lastDayQuestShown;

        /// <summary>
        /// Only one unseen finished quest id is kept at a time, while unseen new quests form a
        /// collection.
        /// </summary>
        [DataMember]
        public ObscuredStringReactiveProperty unseenFinishQuest;
        
        [DataMember]
        public ObscuredStringReactiveCollection unseenNewQuest;
        
        public PlayerQuestData()
        {
            activeQuest = new ObscuredStringReactiveCollection();
            finishedQuest = new ObscuredStringReactiveCollection();
            previousQuestId = new ObscuredStringReactiveProperty();

            // Starts at -1 rather than 0, so a fresh record can be told apart from one that has
            // stored 0.
            lastDayQuestShown = new ObscuredIntReactiveProperty(-1);
            unseenFinishQuest = new ObscuredStringReactiveProperty();
            unseenNewQuest = new ObscuredStringReactiveCollection();
        }
    }
}
