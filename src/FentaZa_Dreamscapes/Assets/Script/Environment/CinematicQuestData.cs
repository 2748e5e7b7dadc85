/*
 * Serializable data pairing a quest id with a list of group entries, each holding a group key, the
 * cutscene used by default for that group, a sort direction and a delay per index.
 */
using Slate;
using System.Collections.Generic;

namespace Fentaza.Dreamscapes.Environment
{
    [System.Serializable]
    public class CinematicQuestData
    {
        public string QuestId;
        public List<QuestGroupDefaultCutscenePair> GroupWithDefaultCutscenes;
        
        public CinematicQuestData(string questId, List<QuestGroupDefaultCutscenePair> groupWithDefaultCutscenes)
        {
            this.QuestId = questId;
            this.GroupWithDefaultCutscenes = groupWithDefaultCutscenes;
        }
    }


    [System.Serializable]
    public class QuestGroupDefaultCutscenePair
    {
        public string GroupKey;
        public Cutscene DefaultCutscene;
        public SortDirection SortingDirection;
        public float DelayPerIndex;

        /// <summary>
        /// Starts with no default cutscene, zero delay and SortDirection.None, so only the key is
        /// set until the other fields are filled in.
        /// </summary>
        public QuestGroupDefaultCutscenePair(string groupKey)
        {
            this.GroupKey = groupKey;
            this.DefaultCutscene = null;
            this.DelayPerIndex = 0f;
            this.SortingDirection = SortDirection.None;
        }
    }
}
