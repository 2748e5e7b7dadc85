/*
 * Defines a decoration asset laid on a board tile: flags for how it behaves, its animator, and one
 * front sprite, back sprite and explosion prefab for each remaining hit point. GetExplosionForHp
 * turns an hp value into the matching explosion prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Tile Decoration Data", fileName = "Tile Decoration Data", order = 3)]
public class TileDecorationData : SpritedAssetData
{
    [Serializable]
    public class TileDecorationAssetData
    {
        public Sprite tileDecorationFrontSprite;
        public Sprite tileDecorationBackSprite;
        public GameObject explosionPrefab;
    }

    public bool matchable = false;
    public bool moveable = false;
    public bool interactable = false;
    public bool hideTile = false;
    public bool destroyableByExplosive = true;
    public RuntimeAnimatorController tileDecorationAnimator;

    /// <summary>One entry per hit point: index hp - 1.</summary>
    public List<TileDecorationAssetData> tileDecorationAssetData = new List<TileDecorationAssetData>();

    public GameObject GetExplosionForHp(int hp)
    {
        if (tileDecorationAssetData == null || tileDecorationAssetData.Count == 0)
        {
            return null;
        }
        // Out-of-range hp clamps to the ends of the list: hp 0 uses entry 0, and with 3 entries hp
        // 5 uses entry 2.
        int index = Mathf.Clamp(hp - 1, 0, tileDecorationAssetData.Count - 1);
        return tileDecorationAssetData[index].explosionPrefab;
    }
}
