/*
 * Base behaviour for pooled explosion objects. Explode places the object on a grid cell, records
 * it in a static list of running explosions, and starts a coroutine that clears the surrounding
 * cells ring by ring. Subclasses override the two coroutines and reuse AddDelay, DespawnGrid and
 * FinishExploding. Each run is meant to end in FinishExploding, which turns the particle off,
 * drops the object from the static list and returns it to its pool. When that list becomes empty,
 * the running system's AnimateTime is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ExplosionRadius : MonoBehaviour {
    [Inject]
    protected MatchThreeSetting _matchThreeSetting;
    [Inject]
    protected GameController _gameController;
    [Inject]
    protected MatchThreeRunningSystem _matchThreeRunningSystem;
    [Inject(Id = "DynamicPoolExplosion")]
    protected DynamicPoolManager _dynamicPoolManager;

    [Inject]
    protected Fentaza.Dreamscapes.MatchThreeSignal.BombComboExecutedSignal bombComboExecutedSignal;
    [InjectOptional]
    protected ExplosionForceSignal explosionForceSignal;
    protected DynamicPoolObject dynamicPoolObject;

    /// <summary>
    /// Shared by all instances: the explosions currently running. It is created by the first
    /// Explode, and Init empties it.
    /// </summary>
    public static List<ExplosionRadius> expRadiuses;

    public GameObject explosionParticle;

    /// <summary>
    /// BlockByBlocker sets this to false, and Explode and ReInit set it back to true.
    /// </summary>
    public bool isAlive = true;
    /// <summary>
    /// Stops a second Explode on the same object until ReInit clears it.
    /// </summary>
    protected bool isExploded = false;

    [HideInInspector]
    public Fentaza.Dreamscapes.ExplosiveTileEntityData expData;

    protected virtual void Awake() {
        dynamicPoolObject = GetComponent<DynamicPoolObject>();
    }

    public virtual void ReInit() {
        isAlive = true;
        isExploded = false;
        expData = null;
        SetParticleOn(false);
    }

    public static void Init() {
        if (expRadiuses != null) {
            expRadiuses.Clear();
        }
    }

    public virtual void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair) {
        Explode(explosionData, grid, swapPair, false);
    }

    /// <summary>
    /// A repeated call does nothing. If the object is already in the active list, the flag is still
    /// set but no coroutine starts.
    /// </summary>
    public virtual void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay) {
        if (!isExploded) {
            isExploded = true;
            this.isAlive = true;
            if (expRadiuses == null) {
                expRadiuses = new List<ExplosionRadius>();
            }
            if (!expRadiuses.Contains(this)) {
                expRadiuses.Add(this);
                this.transform.position = grid.transform.position;

                // expData must be set before the coroutine runs, because the base Exploding reads
                // its range from it.
                expData = explosionData.ExplosiveEntityData;

                // A non-null swap partner selects ExplodingSwap, which in this class only finishes
                // at once.
                if (swapPair != null) {
                    StartCoroutine(ExplodingSwap(explosionData, grid, swapPair, useDelay));
                } else {
                    StartCoroutine(Exploding(explosionData, grid, useDelay));
                }
            }
        }
    }

    protected virtual IEnumerator Exploding(ExplosiveTile explosionData, GridTile grid, bool useDelay) {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);
        // The box reaches range tile gaps out from the centre. Cells are then filtered by
        // MaxDistance, which also bounds the ring loop.
        Vector2 pointA = this.transform.position;
        pointA.x -= Mathf.Abs(_matchThreeSetting.tileGap.x * expData.ExplosiveData.range);
        pointA.y += Mathf.Abs(_matchThreeSetting.tileGap.y * expData.ExplosiveData.range);
        Vector2 pointB = this.transform.position;
        pointB.x += Mathf.Abs(_matchThreeSetting.tileGap.x * expData.ExplosiveData.range);
        pointB.y -= Mathf.Abs(_matchThreeSetting.tileGap.y * expData.ExplosiveData.range);
        Collider2D[] cols = Physics2D.OverlapAreaAll(pointA, pointB, (int)_matchThreeSetting.gridMask);
        int colLength = cols.Length;
        List<GridTile> affectedGrid = new List<GridTile>();
        for (int a = 0; a < colLength; a++) {
            GridTile gridTile = cols[a].GetComponent<GridTile>();
            if (gridTile != null && gridTile != grid && grid.GetGridDistance(gridTile) <= expData.ExplosiveData.MaxDistance) {
                affectedGrid.Add(cols[a].GetComponent<GridTile>());
            }
        }

        WaitForSeconds waitExplosionDelay = new WaitForSeconds(_matchThreeSetting.explodeDelay);

        int gridCount = affectedGrid.Count;
        // Clears one ring per pass and waits explodeDelay between rings. RemoveAt shifts the next
        // cell into slot a, so a advances only on a miss.
        for (int i = 1; i <= expData.ExplosiveData.MaxDistance; i++) {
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
    }

    protected virtual IEnumerator ExplodingSwap(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay) {
        FinishExploding();
        yield return null;
    }

    /// <summary>
    /// Waits frame by frame until the summed deltaTime reaches duration, then waits one more frame.
    /// For example, 0.25 s at 60 fps takes 15 frames plus the extra one. Because deltaTime is
    /// scaled, the wait follows Time.timeScale.
    /// </summary>
    protected IEnumerator AddDelay(float duration) {
        float currTime = 0;
        while (currTime < duration) {
            currTime += Time.deltaTime;
            yield return null;
        }
        yield return null;
    }

    protected void DespawnGrid(GridTile grid, bool selfOnly) {
        // Uses an exact type comparison, so cells whose type is a subclass of GridTile are
        // skipped.
        if (grid != null && (grid.GetType().Equals(typeof(GridTile)))) {
            if (grid.HasTile()) {
                grid.tile.Despawn(expData, selfOnly, false, true, NeighbourDirection.SELF);
            } else {
                grid.Despawn(true);
            }
        }
    }

    protected void SetParticleOn(bool active) {
        if (explosionParticle != null) {
            explosionParticle.SetActive(active);
        }
    }

    protected void FinishExploding() {
        SetParticleOn(false);
        OnEndExploding();
    }

    /// <summary>
    /// The last explosion to leave the list triggers AnimateTime.
    /// </summary>
    public void RemoveFromExplosionRadius() {
        expRadiuses.Remove(this);
        if (expRadiuses.Count == 0) {
            _matchThreeRunningSystem.AnimateTime();
        }
    }

    public void OnEndExploding() {
        RemoveFromExplosionRadius();
        dynamicPoolObject.DespawnPoolObject();
    }

    /// <summary>
    /// Ends at once without clearing any cells.
    /// </summary>
    public virtual void BlockByBlocker() {
        this.isAlive = false;
        FinishExploding();
    }

}
