/*
 * Tile data for an explosive piece. It holds the explosive's range, the number of tiles needed to
 * form it, prefabs for its radius and idle effects, and a per-color list of sprites and animators
 * found by the colored tile's data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Tile Data/Explosive Data", fileName = "Explosive Data", order = 1)]
public class ExplosiveData : TileData
{
    public int range;
    public int requiredTile;
    public ExplosiveType explosiveType;
    public GameObject explosiveRadiusPrefab;
    public GameObject explosiveIdleEffectPrefab;
    [ExplosiveColorSprite]
    public List<ExplosiveColorPair> explosiveColorSprite;

    public bool requireColor = true;
    public bool immediateDisappear = true;

    public int MaxDistance
    {
        get
        {
            // The reach grows as 2^range − 1: range 0 gives 0, range 1 gives 1, and range 3 gives
            // 7.
            return (int)Mathf.Pow(2, range) - 1;
        }
    }


    public Sprite GetSpriteForColor(TileData td)
    {
        // This is a linear search that returns the first pair whose key equals td. It returns null
        // when no color matches, so callers must handle a missing sprite.
        var explosiveColorPair = explosiveColorSprite.Find (x => x.explosiveColorKey.Equals (td));
        if (explosiveColorPair != null)
        {
            return explosiveColorPair.explosiveColorSprite;
        }
        return null;
    }

    public RuntimeAnimatorController GetFrameAnimatorForColor(TileData td)
    {
        // Same lookup as GetSpriteForColor, but it returns the pair's animator, or null when no
        // color matches.
        var explosiveColorPair = explosiveColorSprite.Find(x => x.explosiveColorKey.Equals(td));
        if (explosiveColorPair != null)
        {
            return explosiveColorPair.frameAnimator;
        }
        return null;
    }
}
