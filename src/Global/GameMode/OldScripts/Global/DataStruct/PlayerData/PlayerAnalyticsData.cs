/*
 * Holds a player's analytics counters and markers as obscured reactive properties, next to string
 * key constants. The constructor creates each property, so none is null on a fresh instance. The
 * setters are private, so outside code changes the value a property holds rather than replacing
 * the property object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using Stores;
using Stores.Config;

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    [DataContract]
    public class PlayerAnalyticsData
    {
        /// <summary>
        /// The key constants are plain strings with no link in this class to the properties, so
        /// renaming a property leaves the key it pairs with unchanged.
        /// </summary>
        public const string PLAYER_SESSION_COUNT_KEY = "sessionCount";
        public const string PLAYER_LAST_LEVEL_PLAYED_KEY = "lastLevelNamePlayed";
        public const string PLAYER_QUEST_FINISH_COUNT_KEY = "questFinishCount";
        public const string PLAYER_PLAY_ID_KEY = "playID";
        public const string PLAYER_IAP_COUNT_KEY = "IAPCount";
        public const string PLAYER_FIRST_PLAY_DATE_KEY = "FirstPlayDate";
        public const string PLAYER_LAST_PLAY_DATE_KEY = "LastPlayDate";
        
        /// <summary>
        /// Unlike the other keys, this one is named as a prefix and ends in a hyphen.
        /// </summary>
        public const string PREFIX_PLAYER_TUTORIAL_FINISH_ANALYTICS_KEY = "TutorFinAnalytics-";
       
        public const string PLAYER_LAST_WIN_STREAK_ID = "LastWinStreakID";
    
        public PlayerAnalyticsData()
        {
            sessionCount = new ObscuredIntReactiveProperty();
            lastLevelPlayedName = new ObscuredStringReactiveProperty();
            questFinishCount = new ObscuredIntReactiveProperty();
            playId = new ObscuredIntReactiveProperty();
            iapCount = new ObscuredIntReactiveProperty();
            firstPlayDate = new ObscuredStringReactiveProperty();
            lastWinStreakId = new ObscuredStringReactiveProperty();
        }

        [DataMember]
        public ObscuredIntReactiveProperty sessionCount { get; private set; }

        [DataMember]
        public ObscuredStringReactiveProperty lastLevelPlayedName { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty questFinishCount { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty playId { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty iapCount { get; private set; }

        [DataMember]
        public ObscuredStringReactiveProperty firstPlayDate { get; private set; }
        
        [DataMember]
        public ObscuredStringReactiveProperty lastWinStreakId { get; private set; }
       
    }
}
