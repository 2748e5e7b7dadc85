// The match-three board assets: explosives by level, the "none" tile and grid, and the selection/glow particles.
using System.Collections.Generic;
using UnityEngine;

public class MatchThreeAssets : ScriptableObject
{
    public List<ExplosiveData> explosives = new List<ExplosiveData>();
    public TileData noneTileData;
    public GridData gridNone;

    public GameObject particleSelectionPrefab;
    public int particleSelectionInitPoolSize = 4;
    public GameObject particleGridGlowPrefab;

    /// <summary>
    /// Out-of-range indexes are clamped instead of throwing. With three explosives, index 5 gives
    /// explosives[2] and -1 gives explosives[0]. A null or empty list gives null.
    /// </summary>
    public ExplosiveData GetExplosiveDataIndex(int index)
    {
        if (explosives == null || explosives.Count == 0)
            return null;
        return explosives[Mathf.Clamp(index, 0, explosives.Count - 1)];
    }

    /// <summary>
    /// Returns the first non-null entry whose explosiveType matches, or null when none matches or
    /// the list is null.
    /// </summary>
    public ExplosiveData GetExplosiveData(ExplosiveType explosiveType)
    {
        if (explosives == null)
            return null;
        return explosives.Find(x => x != null && x.explosiveType.Equals(explosiveType));
    }
}
