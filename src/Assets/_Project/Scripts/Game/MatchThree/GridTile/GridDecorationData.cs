// A kind of grid decoration (e.g. a lotus): whether tiles on it can be touched or moved, its sprite and explosion per hit point.
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Grid Decoration Data", fileName = "Grid Decoration Data", order = 4)]
public class GridDecorationData : SpritedAssetData
{
    [Serializable]
    public class GridDecorationAssetData
    {
        public Sprite gridDecorationSprite;
        public GameObject explosionPrefab;
    }

    public bool interactable = true;
    public bool moveable = true;
    public bool destroyable = true;

    /// <summary>One entry per hit point: index hp - 1.</summary>
    public List<GridDecorationAssetData> gridDecorationAssetData = new List<GridDecorationAssetData>();

    // Decorations of the same kind count for the same goal.
    public bool IsSameGridDecoration(GridDecorationData other)
    {
        return other != null && (ReferenceEquals(this, other) || string.Equals(TileId, other.TileId));
    }
}
