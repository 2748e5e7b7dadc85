/*
 * Asset describing one quest: its goal, ids, prerequisites, active NPCs, area, day, cost, waiting
 * time, weight, decoration icons and groups, decorate edit button placement, an optional camera
 * target and NPC data for cinematics. DialogueId is simply QuestId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "QuestData", menuName = "Dreamscapes/Environment/Data/Quest Data")]
public class QuestModel : ScriptableObject
{
    /// <summary>
    /// A named group of decoration models. IsMain marks the group that GetMainGroup returns.
    /// </summary>
    [Serializable]
    public class StringDecorationModelsPair
    {
        public string Key;
        public bool IsMain;
        public List<Fentaza.Dreamscapes.Environment.DecorationModel> Value;
    }

    public Dreamscapes.Quest.Quest.GoalType Goal;
    public string QuestId;
    public string GroupId;
    public string[] Prerequisite;
    public string[] ActiveNpcs;
    public int Area;
    public int Day;
    public int Cost;
    public int WaitingTime;
    public bool IsAreaRestored;
    public float Weight;

    [Header("Decorations"), Space]
    [ReadOnly] public List<Sprite> DecorationIcons;

    [Header("Decorate Edit Mode"), Space()]
    public Vector3 DecorateEditPosition;
    public Sprite DecorateEditIcon;

    [DontAllowSceneObject, ReadOnly]
    public List<StringDecorationModelsPair> DecorationModelsGroup;

    [Header("Cinematics"), Space]
    public bool IsOverrideCameraTarget = default;
    public Vector3 CameraTargetPosition = default;

    [Header("Npc"), Space]
    public List<Fentaza.Dreamscapes.Environment.NpcsQuestManager.NpcData> CinematicNpcDatas;

    public string DialogueId => this.QuestId;

    /// <summary>
    /// Finds the first group whose Key matches and throws with the group and quest id if there is
    /// none. The index is not checked here, so an out-of-range index throws the list's
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Fentaza.Dreamscapes.Environment.DecorationModel GetDecorationModel(string group, int index)
    {
        if (!DecorationModelsGroup.Exists(p => p.Key == group))
        {
            throw new Exception("Invalid when searching for DecorationModel with group " + group + " in " + this.QuestId);
        }

        return DecorationModelsGroup.Find(p => p.Key == group).Value[index];
    }

    /// <summary>
    /// Returns the first group flagged IsMain in list order. It throws if no group is flagged.
    /// </summary>
    public StringDecorationModelsPair GetMainGroup()
    {
        if (!DecorationModelsGroup.Any(g => g.IsMain))
        {
            throw new SystemException(QuestId + "has no Main Group");
        }

        return DecorationModelsGroup.First(g => g.IsMain);
    }
}
