/*
 * Asset holding the quest models. It looks a model up by id and sets where the decorate edit
 * button goes.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "QuestDatabase", menuName = "Dreamscapes/Environment/Data/Quest Database")]
public class QuestDatabase : ScriptableObject
{
    [SerializeField] private TextAsset textAsset = default;
    [SerializeField] private string outputFolder = default;
    [SerializeField] private string decorateEditIconFolder = default;

    [SerializeField, ReadOnly] private List<QuestModel> questModels = new List<QuestModel>();

    public List<QuestModel> QuestModels { get { return questModels; } }

    /// <summary>
    /// Returns the first model whose QuestId matches. An unknown id throws instead of returning
    /// null, so callers must pass ids that exist.
    /// </summary>
    public QuestModel GetQuestModel(string id)
    {
        if (!questModels.Exists(q => q.QuestId == id))
        {
            throw new Exception("Cant find quest model with id: " + id);
        }

        return questModels.Find(q => q.QuestId == id);
    }

    /// <summary>
    /// Writes to the QuestModel asset itself, so every holder of that model sees the new position.
    /// </summary>
    public void SetDecorateEditButtonPosition(string id, Vector3 worldPosition)
    {
        var questModel = GetQuestModel(id);
        questModel.DecorateEditPosition = worldPosition;
    }
}
