/*
 * Asset data for a tile producer that picks a sprite and an explosion prefab by hit points. Each
 * getter falls back to the base data's sprite or match explosion when its list is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Tile Data/Tile Producer Data", fileName = "Tile Producer Data", order = 5)]
public class TileProducerData : TileData
{
    public TileData tileToBeProduced;
    /// <summary>Sprite per hit point: index hp - 1.</summary>
    public List<Sprite> hpSprites = new List<Sprite>();
    /// <summary>Explosion effect per hit point: index hp - 1.</summary>
    public List<GameObject> hpExplosionPrefabs = new List<GameObject>();

    public Sprite GetSpriteForHp(int hp)
    {
        if (hpSprites == null || hpSprites.Count == 0)
        {
            return dataSprite;
        }
        // hp is clamped into the list, so with three sprites hp 0 gives index 0 and hp 5 gives
        // index 2.
        return hpSprites[Mathf.Clamp(hp - 1, 0, hpSprites.Count - 1)];
    }

    public GameObject GetExplosionPrefabForHp(int hp)
    {
        if (hpExplosionPrefabs == null || hpExplosionPrefabs.Count == 0)
        {
            return matchExplosionPrefab;
        }
        return hpExplosionPrefabs[Mathf.Clamp(hp - 1, 0, hpExplosionPrefabs.Count - 1)];
    }
}
