/*
 * Asset that maps string keys to arrays of 2D collider points, read through GetColliderPoints.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "DecorationDatabase", menuName = "Dreamscapes/Environment/Data/Decoration Collider Database")]
public class DecorationColliderDatabase : ScriptableObject
{
    [SerializeField] private DecorationDatabase decorationDatabase = default;
    [SerializeField] private QuestDatabase questDatabase = default;

    [Serializable]
    public struct StringVector2
    {
        public string key;
        public Vector2[] points;
    }

    public List<StringVector2> CollidersData = new List<StringVector2>();

    /// <summary>
    /// Scans the list linearly by key. A missing key logs a warning and returns null. When keys are
    /// duplicated, the first entry in list order wins.
    /// </summary>
    public Vector2[] GetColliderPoints(string key)
    {
        if (!CollidersData.Exists(x => x.key == key))
        {
            Debug.LogWarning("Collider with key: " + key + " not found in database");
            return null;
        }

        return CollidersData.Find(x => x.key == key).points;
    }
}
