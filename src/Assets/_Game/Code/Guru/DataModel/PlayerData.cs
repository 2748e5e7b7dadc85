/*
 * Aggregates all of the player's saved state into one data-contract root object made of ten
 * section objects, ranging from core state, boosters and quests to save metadata and periodic
 * challenges. Each section is a [DataMember] field, so serializing a PlayerData writes every
 * section together as one unit.
 */
using System.Runtime.Serialization;

namespace Fentaza.Dreamscapes {
    #region Player Data Class

    [System.Serializable]
    [DataContract]
    public class PlayerData {
        #region Member

        [DataMember] public PlayerStateData playerStateData;
        [DataMember] public PlayerBoosterData playerBoosterData;
        [DataMember] public PlayerQuestData playerQuestData;
        [DataMember] public PlayerDecorationData playerDecorationData;
        [DataMember] public PlayerTutorialData playerTutorialData;
        [DataMember] public PlayerAudioSettingData playerAudioSettingData;
        [DataMember] public PlayerAnalyticsData playerAnalyticsData;
        [DataMember] public PlayerIAPData playerIAPData;
        [DataMember] public PlayerSaveMetaData playerSaveMetaData;
        [DataMember] public PlayerPeriodicChallengeDataContainer playerPeriodicChallengeDataContainer;

        #endregion

        #region functions

        /// <summary>
        /// Every section is created here with its own default constructor, so a newly built
        /// PlayerData has no null section.
        /// </summary>
        public PlayerData() {
            playerStateData = new PlayerStateData();
            playerBoosterData = new PlayerBoosterData();
            playerQuestData = new PlayerQuestData();
            playerDecorationData = new PlayerDecorationData();
            playerTutorialData = new PlayerTutorialData();
            playerAudioSettingData = new PlayerAudioSettingData();
            playerAnalyticsData = new PlayerAnalyticsData();
            playerIAPData = new PlayerIAPData();
            playerSaveMetaData = new PlayerSaveMetaData();
            playerPeriodicChallengeDataContainer = new PlayerPeriodicChallengeDataContainer();
        }

        #endregion
    }

    #endregion
}
