// A tile that takes several hits: a sprite and an explosion for each remaining hit point (index hp - 1).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layer lists are read by hit point, not by list order. For example, with three layers, hp 1 uses
/// layers[0], hp 3 uses layers[2], and hp 5 also uses layers[2].
/// </summary>
[CreateAssetMenu(menuName = "Match 3/Tile Data/Multi Layer Tile Data", fileName = "Multi Layer Tile Data", order = 2)]
public class MultiLayerTileData : TileData
{
    [Serializable]
    public class LayerData
    {
        public Sprite sprite;
        public GameObject explosionPrefab;
    }

    public List<LayerData> layers = new List<LayerData>();

    /// <summary>
    /// Falls back to the tile's own dataSprite when there are no layers or the chosen layer has no
    /// sprite.
    /// </summary>
    public Sprite GetSpriteForHp(int hp)
    {
        var layer = GetLayer(hp);
        return layer != null && layer.sprite != null ? layer.sprite : dataSprite;
    }

    /// <summary>
    /// Falls back to the tile's matchExplosionPrefab when there are no layers or the chosen layer
    /// has no prefab.
    /// </summary>
    public GameObject GetExplosionPrefabForHp(int hp)
    {
        var layer = GetLayer(hp);
        return layer != null && layer.explosionPrefab != null ? layer.explosionPrefab : matchExplosionPrefab;
    }

    private LayerData GetLayer(int hp)
    {
        if (layers == null || layers.Count == 0)
            return null;
        // hp - 1 is clamped to the list, so hp 0 or below gives the first layer and any hp past
        // the count gives the last.
        return layers[Mathf.Clamp(hp - 1, 0, layers.Count - 1)];
    }
}
