// Tile data of a bomb blocker: the explosives it stops (an empty list stops every explosive).
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Tile Data/Bomb Blocker Data", fileName = "Bomb Blocker Data", order = 4)]
public class TileBombBlockerData : TileData
{
    public List<ExplosiveData> blockedExplosives = new List<ExplosiveData>();

    public bool CanBlock(ExplosiveData explosiveData)
    {
        if (explosiveData == null)
        {
            return false;
        }
        return blockedExplosives == null || blockedExplosives.Count == 0 || blockedExplosives.Contains(explosiveData);
    }
}
