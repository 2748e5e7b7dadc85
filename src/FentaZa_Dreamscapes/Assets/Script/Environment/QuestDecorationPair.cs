/*
 * Serializable records that tie quests to decorations. One kind links a quest and group id to a
 * scene GameObject; the other places a particle id at a position with a sort index.
 */
using UnityEngine;

namespace Fentaza.Dreamscapes.Environment
{
    [System.Serializable]
    public class QuestDecorationPair
    {
        public string QuestId;
        public string GroupId;
        public int GroupSortingIndex;
        public int GroupIdIndex;
        public GameObject ReferencedGameObject;

        /// <summary>
        /// Without a public parameterless constructor, code can only build a pair by supplying ids.
        /// </summary>
        private QuestDecorationPair()
        {
        }       

        /// <summary>
        /// GroupSortingIndex and GroupIdIndex are not set here and stay 0 until assigned.
        /// </summary>
        public QuestDecorationPair(string questId, string groupId, GameObject go)
        {
            this.QuestId = questId;
            this.GroupId = groupId;
            this.ReferencedGameObject = go;
        }
    }


    [System.Serializable]
    public class ParticleQuestDecorationPair
    {
        public string ParticleId;
        public string QuestId;
        public Vector3 Position;
        public int SortingIndex;

        public ParticleQuestDecorationPair(string particleId, string questId, Vector3 position, int sortingIndex)
        {
            this.ParticleId = particleId;
            this.QuestId = questId;
            this.Position = position;
            this.SortingIndex = sortingIndex;
        }
    }
}
