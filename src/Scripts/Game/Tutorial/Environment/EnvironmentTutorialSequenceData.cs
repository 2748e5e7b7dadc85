// A home-scene tutorial sequence: its steps, its id (the sequence key) and the player level it belongs to.
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [CreateAssetMenu(menuName = "Match 3/Tutorial Sequence Data/Environment Tutorial Sequence Data", fileName = "Environment Tutorial Sequence Data", order = 8)]
    public class EnvironmentTutorialSequenceData : TutorialSequenceData
    {
        public string Id;
        public int LevelRequirement;
    }
}
