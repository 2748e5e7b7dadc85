/*
 * Runs a flying-bomb blast: it clears the four orthogonal neighbours of its grid cell, then
 * launches pooled rockets from its own position. Exploding and ExplodingSwap override base
 * coroutines and follow the same order: set the game state to ON_EXPLODE, wait flyingInitialDelay,
 * fire the force signal, spawn the particle, then call ExplodeTime and FinishExploding.
 * SummonRocket builds each rocket. How many rockets launch depends on the swap partner's type and
 * on whether the DOUBLE_FLYING booster is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class FlyingBombRadius : ExplosionRadius {

    [Inject]
    private DiContainer _container;

    [Inject]
    private BoosterSystem _boosterSystem;
    [Inject]
    private MatchThreeSpecialSetting _matchThreeSpecialSetting;

    /// <summary>
    /// Spawned through the pool once per rocket; it must carry a FlyingBombRocket component, or
    /// GetComponent returns null and the ReInit call throws.
    /// </summary>
    public GameObject flyingRocketPrefab;

    public override void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair) {
        // Forwards the configured flyingEnableDelay into the base overload that takes a delay.
        base.Explode(explosionData, grid, swapPair, _matchThreeSpecialSetting.flyingEnableDelay);
    }

    protected override IEnumerator Exploding(ExplosiveTile explosionData, GridTile grid, bool useDelay) {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);
        yield return AddDelay(_matchThreeSpecialSetting.flyingInitialDelay);

        // The signal is optional; with none bound, no force is applied, but the blast goes on.
        if (explosionForceSignal != null) {
            explosionForceSignal.Fire(new ExplosionForceData(2, grid.column, grid.row, _matchThreeSpecialSetting.flyingBombForceMultiplier));
        }

        _dynamicPoolManager.SpawnObject(explosionParticle, this.transform.position);

        // Passing a null partner makes ExplodeTime despawn every neighbour tile and launch the
        // solo rocket.
        ExplodeTime(explosionData, grid, null, useDelay);
        FinishExploding();
        yield return null;
    }

    /// <summary>
    /// ReInit and InitRocket run before Explode because the rocket comes from the pool and may hold
    /// earlier state. explodeSwapPair is applied only when sentExplosions is given; otherwise that
    /// argument is ignored.
    /// </summary>
    public FlyingBombRocket SummonRocket(ExplosiveTile explosionData, GridTile grid, Tile swapPair = null, List<ExplosionRadius> sentExplosions = null, bool explodeSwapPair = true) {
        FlyingBombRocket rocket = _dynamicPoolManager.SpawnObject(flyingRocketPrefab, this.transform.position).GetComponent<FlyingBombRocket>();
        rocket.ReInit();
        rocket.InitRocket();
        if (sentExplosions != null) {
            rocket.SendExplosionRadius(sentExplosions);
            rocket.explodeSwapPair = explodeSwapPair;
        }
        rocket.Explode(explosionData, grid, swapPair);
        
        return rocket;
    }

    protected override IEnumerator ExplodingSwap(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay) {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);

        yield return AddDelay(_matchThreeSpecialSetting.flyingInitialDelay);

        if (explosionForceSignal != null) {
            explosionForceSignal.Fire(new ExplosionForceData(2, grid.column, grid.row, _matchThreeSpecialSetting.flyingBombForceMultiplier));
        }

        _dynamicPoolManager.SpawnObject(explosionParticle, this.transform.position);

        // A non-explosive partner gets no rocket here. An explosive partner with equal
        // ExplosiveData gets a plain rocket; any other explosive partner gets a rocket carrying
        // its base bomb radii.
        if (swapPair != null && swapPair is ExplosiveTile) {
            ExplosiveTile swapPairExplosive = swapPair as ExplosiveTile;
            if (swapPairExplosive.ExplosiveData.Equals(explosionData.ExplosiveData)) {
                if (Debug.isDebugBuild) {
                    Debug.Log("Gogo arrow 3");
                }

                SummonRocket(explosionData, grid, null, null, true);
            } else {
                if (Debug.isDebugBuild) {
                    Debug.Log("Gogo arrow and " + swapPairExplosive.ExplosiveData.displayName);
                }
                SummonRocket(explosionData, grid, swapPair, swapPairExplosive.GetBaseBombRadius(), true);
            }
        }
        ExplodeTime(explosionData, grid, swapPair, useDelay);
        FinishExploding();
        yield return null;
    }

    protected void ExplodeTime(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay = true) {
        List<GridTile> explodedGrid = new List<GridTile>();
        // Each neighbour is one step away; a null result at the board edge is skipped. A cell
        // whose tile is the swap partner, or which has no tile, is despawned as a cell instead, so
        // the partner tile is never despawned here.
        GridTile gridTile = grid.GetNeighbourGrid(NeighbourDirection.TOP, false, false, 1);
        if (gridTile != null) {
            explodedGrid.Add(gridTile);
            if (gridTile.HasTile() && gridTile.tile != swapPair) {
                gridTile.tile.Despawn(expData, true, false, true, NeighbourDirection.SELF);
            } else {
                gridTile.Despawn(true);
            }
        }
        gridTile = grid.GetNeighbourGrid(NeighbourDirection.BOTTOM, false, false, 1);
        if (gridTile != null) {
            explodedGrid.Add(gridTile);
            if (gridTile.HasTile() && gridTile.tile != swapPair) {
                gridTile.tile.Despawn(expData, true, false, true, NeighbourDirection.SELF);
            } else {
                gridTile.Despawn(true);
            }
        }
        gridTile = grid.GetNeighbourGrid(NeighbourDirection.LEFT, false, false, 1);
        if (gridTile != null) {
            explodedGrid.Add(gridTile);
            if (gridTile.HasTile() && gridTile.tile != swapPair) {
                gridTile.tile.Despawn(expData, true, false, true, NeighbourDirection.SELF);
            } else {
                gridTile.Despawn(true);
            }
        }
        gridTile = grid.GetNeighbourGrid(NeighbourDirection.RIGHT, false, false, 1);
        if (gridTile != null) {
            explodedGrid.Add(gridTile);
            if (gridTile.HasTile() && gridTile.tile != swapPair) {
                gridTile.tile.Despawn(expData, true, false, true, NeighbourDirection.SELF);
            } else {
                gridTile.Despawn(true);
            }
        }
        // Example: two flying bombs swapped give two rockets, one from ExplodingSwap and one from
        // this FLYING branch. An AREA partner gets none from this block.
        if (swapPair == null) {
            if (Debug.isDebugBuild) {
                Debug.Log("Gogo solo arrow");
            }
            SummonRocket(explosionData, grid, null, null, true);
        } else if (swapPair is ExplosiveTile && (swapPair as ExplosiveTile).ExplosiveData.explosiveType == ExplosiveType.FLYING) {
            if (Debug.isDebugBuild) {
                Debug.Log("Fly my sacred arrow");
            }
            SummonRocket(explosionData, grid, null, null, true);
        }

        // The booster adds one plain rocket for a solo blast or for an AREA or STRIPE partner. So
        // an AREA swap with the booster launches two rockets: one carrying radii and one plain.
        if (_boosterSystem.InitBoosterContain(BoosterType.DOUBLE_FLYING)) {
            if (swapPair == null) {
                if (Debug.isDebugBuild) {
                    Debug.Log("Summon extra double arrow");
                }

                SummonRocket(explosionData, grid, null, null, true);
            } else {
                ExplosiveTile swapPairExplosive = swapPair as ExplosiveTile;
                if (swapPairExplosive != null && (swapPairExplosive.ExplosiveData.explosiveType == ExplosiveType.AREA || swapPairExplosive.ExplosiveData.explosiveType == ExplosiveType.STRIPE)) {
                    if (Debug.isDebugBuild) {
                        Debug.Log("Summon extra double arrow");
                    }

                    SummonRocket(explosionData, grid, null, null, true);
                }

            }
        }
    }
}
