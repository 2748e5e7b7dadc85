/*
 * Stores which tutorials the player has finished, as a collection of done keys and a dictionary
 * mapping match-three tutorial keys to a done flag. Both start empty in the constructor and are
 * data-contract members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Fentaza.Dreamscapes {
    [System.Serializable]
    [DataContract]
    public class PlayerTutorialData {
        public const string PLAYER_ENVIRONMENT_TUTORIAL_CLEAR_KEY = "TutorialsDone";

        public const string PREFIX_PLAYER_MATCH_THREE_TUTORIAL_CLEAR_KEY = "TutorClear";
        public const string PLAYER_MATCH_THREE_TUTORIAL_CLEAR_KEY = "MatchThreeTutorClear";

        public PlayerTutorialData() {
            tutorialDoneKeys = new ObscuredStringReactiveCollection();
            tutorialMatchThreeDoneKeys = new Dictionary<string, bool>();
        }

        [DataMember] public ObscuredStringReactiveCollection tutorialDoneKeys;
        [DataMember] public Dictionary<string, bool> tutorialMatchThreeDoneKeys;
    }
}
