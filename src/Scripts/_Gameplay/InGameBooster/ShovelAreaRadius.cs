/*
 * Area explosion centred on a grid tile. Explode registers the instance once in the shared
 * ExplosionRadius list and starts a coroutine. The coroutine switches the game to ON_EXPLODE,
 * spawns the effect and collects grid tiles inside a box reaching range tile gaps around the
 * object. It then despawns them ring by ring outward, waiting the explode delay between rings, and
 * finishes with FinishExploding.
 */
using System.Collections;
using System.Collections.Generic;
using TinyCore.UnityEditor;
using Fentaza.Dreamscapes;
// using Fentaza.Dreamscapes.Asset;
using Fentaza.Dreamscapes.Audio;
using UnityEngine;
using Zenject;

public class ShovelAreaRadius : ExplosionRadius
{

    [Inject]
    MatchThreeSpecialSetting _specialSetting;

    public void Explode(GridTile grid, int range)
    {

        if (!isExploded)
        {
            isExploded = true;
            isAlive = true;

            if (ExplosionRadius.expRadiuses == null)
            {
                ExplosionRadius.expRadiuses = new List<ExplosionRadius>();
            }
            if (!ExplosionRadius.expRadiuses.Contains(this))
            {
                ExplosionRadius.expRadiuses.Add(this);
            }
        }
        StartCoroutine(Exploding(grid, range));
    }

    protected IEnumerator Exploding(GridTile grid, int range)
    {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);

        _dynamicPoolManager.SpawnObject(explosionParticle, transform.position);
        WaitForSeconds waitExplosionDelay = new WaitForSeconds(_matchThreeSetting.explodeDelay);


        // pointA is the top-left corner and pointB the bottom-right corner. For example, range 2
        // with tile gap (1, 1) gives a box from (x-2, y+2) to (x+2, y-2). Abs keeps the corners
        // ordered even for a negative gap.
        Vector2 pointA = transform.position;
        pointA.x -= Mathf.Abs(_matchThreeSetting.tileGap.x * range);
        pointA.y += Mathf.Abs(_matchThreeSetting.tileGap.y * range);

        Vector2 pointB = transform.position;
        pointB.x += Mathf.Abs(_matchThreeSetting.tileGap.x * range);
        pointB.y -= Mathf.Abs(_matchThreeSetting.tileGap.y * range);

        Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, (int)_matchThreeSetting.gridMask);

        int colLength = cols.Length;
        List<GridTile> affectedGrid = new List<GridTile>();
        for (int i = 0; i < colLength; i++)
        {
            GridTile newGrid = cols[i].GetComponent<GridTile>();
            // The box can include grids that are farther than range by grid distance; this test
            // keeps only those within range of the centre grid.
            if (newGrid != null && grid.GetGridDistance(newGrid) <= range)
            {
                affectedGrid.Add(newGrid);
            }
        }

        if (explosionForceSignal != null)
        {
            explosionForceSignal.Fire(new ExplosionForceData(range + 2, grid.column, grid.row, _specialSetting.areaBombForceMultiplier));
        }

        int gridCount = affectedGrid.Count;
        // Pass i despawns every collected grid at distance i and then waits, so range 2 gives
        // three passes (0, 1, 2) and three waits. Removed entries are not visited again, and j
        // advances only when nothing was removed at j.
        for (int i = 0; i <= range; i++)
        {
            for (int j = 0; j < affectedGrid.Count;)
            {
                if (grid.GetGridDistance(affectedGrid[j]) == i)
                {
                    // An occupied grid despawns its tile with this explosion's data; an empty grid
                    // despawns itself.
                    if (affectedGrid[j].HasTile())
                    {
                        affectedGrid[j].tile.Despawn(expData, true, false, true, NeighbourDirection.SELF, null);

                    }
                    else
                    {
                        affectedGrid[j].Despawn(true);
                    }
                    affectedGrid.RemoveAt(j);
                }
                else
                {
                    j++;
                }
            }
            yield return waitExplosionDelay;
        }
        FinishExploding();
        yield return null;
    }
}
