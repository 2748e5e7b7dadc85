// A tile kind that is drawn in the colour of another tile (its frame animation per colour).
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Tile Data/Colored Tile Data", fileName = "Colored Tile Data", order = 1)]
public class ColoredTileData : TileData
{
    [ExplosiveColorSprite]
    public List<ExplosiveColorPair> colorFrameAnimators;

    public RuntimeAnimatorController GetFrameAnimatorForColor(TileData td)
    {
        if (colorFrameAnimators != null)
        {
            ExplosiveColorPair pair = colorFrameAnimators.Find(x => x.explosiveColorKey != null && x.explosiveColorKey.Equals(td));
            if (pair != null && pair.frameAnimator != null) return pair.frameAnimator;
        }
        return frameAnimator;
    }
}
