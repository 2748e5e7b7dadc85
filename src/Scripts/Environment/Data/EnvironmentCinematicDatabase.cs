/*
 * Asset mapping quest ids to cutscene references. Lookup is linear and returns the first match in
 * list order, or null when there is none. AddCinematic does not check for an existing id, so a
 * later entry with the same id is never returned. RemoveCinematic matches by reference, because
 * SerializedCinematicData defines no equality of its own.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fentaza.Dreamscapes.Environment.Cinematic
{
    [CreateAssetMenu(fileName = "Environment Cinematic Database", menuName = "Dreamscapes/Create Environment Cinematic Database")]
    public class EnvironmentCinematicDatabase : ScriptableObject
    {
        [SerializeField] List<SerializedCinematicData> SerializedCinematic = new List<SerializedCinematicData>();

        public SerializedCinematicData GetCinematicByQuestId(string questId)
        {
            SerializedCinematicData cinematicData = null;

            for (int i = 0; i < SerializedCinematic.Count; i++)
            {
                cinematicData = SerializedCinematic[i];

                if (cinematicData.QuestId == questId)
                {
                    return cinematicData;
                }
            }

            return null;
        }

        public void AddCinematic(string questId, SlateDirectorCutscene cinematic)
        {
            SerializedCinematic.Add(new SerializedCinematicData(questId, cinematic));
        }

        public void RemoveCinematic(SerializedCinematicData data)
        {
            SerializedCinematic.Remove(data);
        }
    }

    /// <summary>
    /// One stored entry. It is a serializable class, so Unity keeps the entries inline in the
    /// database asset's list.
    /// </summary>
    [System.Serializable]
    public class SerializedCinematicData
    {
        public string QuestId;
        public SlateDirectorCutscene Cinematic;

        public SerializedCinematicData(string questId, SlateDirectorCutscene cinematic)
        {
            QuestId = questId;
            Cinematic = cinematic;
        }
    }
}
