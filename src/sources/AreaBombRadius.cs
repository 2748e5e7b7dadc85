/*
 * Runs the area bomb: after an optional start delay it spawns a particle, collects the grid cells
 * around the bomb's cell, and clears them ring by ring outward, pausing between rings. The base
 * Explode moves this object onto the bomb's cell and then starts one of the two coroutines here.
 * Each coroutine ends with FinishExploding, which returns the object to its pool. A swap with
 * another area bomb widens the range to the double-area setting and removes the partner tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class AreaBombRadius : ExplosionRadius {

    [Inject] private MatchThreeSpecialSetting _specialSetting;

    /// <summary>
    /// Goes through the base Explode so its reentry guard and the shared active list still apply.
    /// The delay flag comes from areaEnableDelay instead of false.
    /// </summary>
    public override void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair) {
        base.Explode(explosionData, grid, swapPair, _specialSetting.areaEnableDelay);
    }

    /// <summary>
    /// Used when there is no swap partner. The game state stays ON_EXPLODE for the whole run.
    /// </summary>
    protected override IEnumerator Exploding(ExplosiveTile explosionData, GridTile grid, bool useDelay) {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);
        if (useDelay) {
            yield return AddDelay(_specialSetting.areaInitialDelay);
        }
        _dynamicPoolManager.SpawnObject(explosionParticle, this.transform.position);

        int range = _specialSetting.areaBombRange;

        WaitForSeconds waitExplosionDelay = new WaitForSeconds(_matchThreeSetting.explodeDelay);
        // Builds a box that reaches range tile gaps out on each side of the bomb. Abs keeps A at
        // the left-top and B at the right-bottom whatever the sign of tileGap. For example, range
        // 2 with tileGap.x 0.8 spans 1.6 units left and right of the centre.
        Vector2 pointA = this.transform.position;
        pointA.x -= Mathf.Abs(_matchThreeSetting.tileGap.x * range);
        pointA.y += Mathf.Abs(_matchThreeSetting.tileGap.y * range);
        Vector2 pointB = this.transform.position;
        pointB.x += Mathf.Abs(_matchThreeSetting.tileGap.x * range);
        pointB.y -= Mathf.Abs(_matchThreeSetting.tileGap.y * range);
        Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, (int)_matchThreeSetting.gridMask);
        int colLength = cols.Length;
        List<GridTile> affectedGrid = new List<GridTile>();
        for (int a = 0; a < colLength; a++) {
            GridTile gridTile = cols[a].GetComponent<GridTile>();
            // The box also catches corner cells, so the distance check drops any cell beyond
            // range. The bomb's own cell is left out.
            if (gridTile != null && gridTile != grid && grid.GetGridDistance(gridTile) <= range) {
                affectedGrid.Add(cols[a].GetComponent<GridTile>());
            }
        }

        if (explosionForceSignal != null) {
            // The force radius is two more than the blast range, centred on the bomb's column and
            // row. The signal is optional and may be absent.
            explosionForceSignal.Fire(new ExplosionForceData(range + 2, grid.column, grid.row, _specialSetting.areaBombForceMultiplier));
        }
        int gridCount = affectedGrid.Count;
        // Ring i clears only cells at exactly distance i and then waits explodeDelay. With range 2
        // that gives two clears and two pauses before FinishExploding.
        for (int i = 1; i <= range; i++) {
            // The index advances only on a miss, because RemoveAt shifts the next cell into slot
            // a. Cleared cells also leave later passes with less to scan.
            for (int a = 0; a < affectedGrid.Count;) {
                if (grid.GetGridDistance(affectedGrid[a]) == i) {
                    if (affectedGrid[a].HasTile()) {
                        affectedGrid[a].tile.Despawn(expData, true, false, true, NeighbourDirection.SELF);
                    } else {
                        affectedGrid[a].Despawn(true);
                    }
                    affectedGrid.RemoveAt(a);
                } else {
                    a++;
                }
            }
            yield return waitExplosionDelay;
        }
        FinishExploding();
        yield return null;
    }

    protected override IEnumerator ExplodingSwap(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay) {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);
        if (useDelay) {
            yield return AddDelay(_specialSetting.areaInitialDelay);
        }

        _dynamicPoolManager.SpawnObject(explosionParticle, this.transform.position);

        int range = _specialSetting.areaBombRange;
        // Only an ExplosiveTile partner of type AREA changes anything. Any other partner keeps the
        // normal range and stays on the board.
        if (swapPair is ExplosiveTile) {
            ExplosiveTile swapPairExplosive = swapPair as ExplosiveTile;
            if (swapPairExplosive.ExplosiveData.explosiveType == ExplosiveType.AREA) {
                range = _specialSetting.doubleAreaBombRange;
                // Announces the combo with both bombs, then removes the partner tile.
                bombComboExecutedSignal.Fire(explosionData, swapPairExplosive, null);

                swapPair.Disappear(true, false);
            }
        }
        // From here the steps match Exploding, using the range that may have been widened.
        WaitForSeconds waitExplosionDelay = new WaitForSeconds(_matchThreeSetting.explodeDelay);
        Vector2 pointA = this.transform.position;
        pointA.x -= Mathf.Abs(_matchThreeSetting.tileGap.x * range);
        pointA.y += Mathf.Abs(_matchThreeSetting.tileGap.y * range);
        Vector2 pointB = this.transform.position;
        pointB.x += Mathf.Abs(_matchThreeSetting.tileGap.x * range);
        pointB.y -= Mathf.Abs(_matchThreeSetting.tileGap.y * range);
        Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, (int)_matchThreeSetting.gridMask);
        int colLength = cols.Length;
        List<GridTile> affectedGrid = new List<GridTile>();
        for (int a = 0; a < colLength; a++) {
            GridTile gridTile = cols[a].GetComponent<GridTile>();
            if (gridTile != null && gridTile != grid && grid.GetGridDistance(gridTile) <= range) {
                affectedGrid.Add(cols[a].GetComponent<GridTile>());
            }
        }

        if (explosionForceSignal != null) {
            explosionForceSignal.Fire(new ExplosionForceData(range + 2, grid.column, grid.row, _specialSetting.areaBombForceMultiplier));
        }
        int gridCount = affectedGrid.Count;
        for (int i = 1; i <= range; i++) {
            for (int a = 0; a < affectedGrid.Count;) {
                if (grid.GetGridDistance(affectedGrid[a]) == i) {
                    if (affectedGrid[a].HasTile()) {
                        affectedGrid[a].tile.Despawn(expData, true, false, true, NeighbourDirection.SELF);
                    } else {
                        affectedGrid[a].Despawn(true);
                    }
                    affectedGrid.RemoveAt(a);
                } else {
                    a++;
                }
            }
            yield return waitExplosionDelay;
        }
        FinishExploding();
        yield return null;
    }

}
