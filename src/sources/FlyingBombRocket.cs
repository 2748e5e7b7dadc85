/*
 * Drives a rocket that climbs from its spawn point to above the top of the screen, lines up over a
 * chosen grid cell, drops onto it, and then either clears that cell or sets off the explosions it
 * carries. Explode leads to BeginExplode, which picks the cell through the board pool, reserves it
 * in the static targetedGrids list and spawns a target marker. Update then moves the rocket each
 * frame in two phases. On arrival, a rocket with nothing reserved or queued despawns the cell;
 * otherwise it runs ChangeToBombThenExplode. InitRocket resets its state for reuse, and
 * InitRocketTarget has to create the shared list first.
 */
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes.Audio;
using UnityEngine;
using Zenject;

public class FlyingBombRocket : ExplosionRadius {
    [Inject]
    private BoardPool _boardPool;
    [Inject]
    private MatchThreeSpecialSetting _specialSetting;
    [Inject]
    private SmartBombController _smartBombController;
    [Inject]
    private TileSpawnerSystem _tileSpawnerSystem;
    [Inject]
    private MatchPoolAudioControlSystem matchPoolAudioSystem;
    /// <summary>
    /// Shared by all rockets: the cells already picked. The list is passed to GetImportantGrid, and
    /// a cell is removed again when its rocket lands.
    /// </summary>
    public static List<GridTile> targetedGrids;
    public GameObject targetIndicatorParticle;
    /// <summary>
    /// Explosions queued by SendExplosionRadius and fired at the target on arrival.
    /// </summary>
    private List<ExplosionRadius> sentExplosions;

    /// <summary>
    /// Set on arrival so the landing steps run only once.
    /// </summary>
    private bool isArrive;
    private Vector3 targetSkyPosition;
    /// <summary>
    /// True while climbing to targetSkyPosition and false during the descent.
    /// </summary>
    private bool targetSky = true;
    /// <summary>
    /// When true, ExplodingSwap removes the swap partner from the board. InitRocket sets it back to
    /// true.
    /// </summary>
    public bool explodeSwapPair = true;
    Camera mainCamera;

    private DynamicPoolObject targetIndicatorPoolObject;

    /// <summary>
    /// The swap partner explosive, kept until arrival. Its type decides how the target cell is
    /// prepared.
    /// </summary>
    private ExplosiveTile reservedExplosiveData;
    private GridTile importantGrid;
    private SmartBomb sb;

    public static void InitRocketTarget() {
        targetedGrids = new List<GridTile>();
    }

    protected override void Awake() {
        base.Awake();
        sentExplosions = new List<ExplosionRadius>();
    }

    /// <summary>
    /// Does nothing until isExploded is set.
    /// </summary>
    private void Update() {
        if (isExploded) {
            if (targetSky) {
                transform.position = Vector3.MoveTowards(transform.position, targetSkyPosition, _specialSetting.flyingRocketSpeed * Time.deltaTime);
                // LookRotation with forward as the axis turns the rocket's up direction toward the
                // sky point.
                Quaternion rot = Quaternion.LookRotation(Vector3.forward, targetSkyPosition - transform.position);
                transform.rotation = rot;
                // Within 0.1 units of the sky point the climb ends and x snaps to the target's
                // column, so the descent runs straight down.
                if (Mathf.Abs(Vector3.Distance(targetSkyPosition, transform.position)) <= 0.1f) {
                    targetSky = false;
                    if (importantGrid != null) {
                        Vector3 temp = transform.position;
                        temp.x = importantGrid.transform.position.x;
                        transform.position = temp;
                    }
                }
            } else {
                if (importantGrid != null && isExploded && !isArrive) {
                    transform.position = Vector3.MoveTowards(transform.position, importantGrid.transform.position, _specialSetting.flyingRocketSpeed * Time.deltaTime);

                    Quaternion rot = Quaternion.LookRotation(Vector3.forward, importantGrid.transform.position - transform.position);
                    transform.rotation = rot;
                    // isArrive keeps this block to a single frame.
                    if (Mathf.Abs(Vector3.Distance(importantGrid.transform.position, transform.position)) <= 0.1f && !isArrive) {
                        isArrive = true;
                        matchPoolAudioSystem.PlayArrowArriveAudio();
                        // With no reserved explosive and nothing queued, only the target cell is
                        // cleared. Its reservation is released, the particle plays and the rocket
                        // finishes.
                        if (reservedExplosiveData == null && sentExplosions.Count == 0) {
                            DespawnGrid(importantGrid, true);
                            if (importantGrid != null && targetedGrids.Contains(importantGrid)) {
                                targetedGrids.Remove(importantGrid);
                            }
                            if (explosionParticle != null) {
                                _dynamicPoolManager.SpawnObject(explosionParticle, this.transform.position);
                            }
                            DespawnIndicator();
                            FinishExploding();
                            return;
                        }

                        DespawnIndicator();
                        StartCoroutine(ChangeToBombThenExplode());
                    }
                }
                // A missing target during the descent ends the rocket.
                if (importantGrid == null) {
                    FinishExploding();
                }
            }
        }
    }

    /// <summary>
    /// Clears the queued explosions and all flight state so a pooled rocket can be reused.
    /// </summary>
    public void InitRocket() {
        sentExplosions.Clear();
        targetSky = true;
        explodeSwapPair = true;
        isArrive = false;
        isExploded = false;
        reservedExplosiveData = null;
        importantGrid = null;
        sb = null;
        targetIndicatorPoolObject = null;
    }
	/// <summary>
	/// The returned cell is reserved in targetedGrids, and with no cell the rocket finishes at
	/// once. isExploded is set last, which lets Update begin moving the rocket.
	/// </summary>
	private void BeginExplode () {
        if (reservedExplosiveData == null) {
            importantGrid = _boardPool.GetImportantGrid(false, targetedGrids);
        } else {
            importantGrid = _boardPool.GetImportantGrid(false, targetedGrids);
        }
        if (importantGrid == null) {
            FinishExploding();
        } else {
            targetedGrids.Add(importantGrid);
            if (sb != null)
                sb.SetChosenTile(importantGrid.tile);
            targetIndicatorPoolObject = _dynamicPoolManager.SpawnObject(targetIndicatorParticle, importantGrid.transform.position).GetComponent<DynamicPoolObject>();
            EvaluateInitFlyingPosition();
        }
        isExploded = true;
    }
    public void EvaluateInitFlyingPosition() {
        if (mainCamera == null) {
            mainCamera = Camera.main;
        }
        Vector3 viewportPos = mainCamera.WorldToViewportPoint(transform.position);
        // Viewport y 1.2 lies above the top edge at 1.0, and the current x is kept. z is flattened
        // to 0 for the 2D board.
        viewportPos.y = 1.2f;
        targetSkyPosition = mainCamera.ViewportToWorldPoint(viewportPos);
        targetSkyPosition.z = 0;
    }

    private void DespawnIndicator() {
        if (targetIndicatorPoolObject != null) {
            _dynamicPoolManager.DespawnObject(targetIndicatorPoolObject);
        }
    }

    /// <summary>
    /// With an AREA partner, the target's tile is despawned first. With STRIPE, each queued radius
    /// after index 0 is told to skip the target cell. Each queued radius then explodes at the
    /// target with the partner's data and no delay, the reservation is released, and the rocket
    /// finishes.
    /// </summary>
    IEnumerator ChangeToBombThenExplode() {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);
        int expRadiusCount = sentExplosions.Count;
        if (importantGrid.HasTile()) {
            if (reservedExplosiveData.ExplosiveData.explosiveType == ExplosiveType.AREA) {
                Tile gridTile = importantGrid.tile;
                gridTile.Despawn(null, false, false, true, NeighbourDirection.SELF);
            } else if (reservedExplosiveData.ExplosiveData.explosiveType == ExplosiveType.STRIPE) {
                for (int a = 1; a < expRadiusCount; a++) {
                    (sentExplosions[a] as StripeBombRadius).AddExceptionGrid(importantGrid);
                }
            }
        }
        for (int a = 0; a < expRadiusCount; a++) {
            sentExplosions[a].Explode(reservedExplosiveData,importantGrid,null, false);
        }
        if (importantGrid != null && targetedGrids.Contains(importantGrid)) {
            targetedGrids.Remove(importantGrid);
        }
        FinishExploding();
        yield return null;
    }

    public override void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair) {
        Explode(explosionData, grid, swapPair, false);
    }

    protected override IEnumerator Exploding(ExplosiveTile explosionData, GridTile grid, bool useDelay) {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);
        BeginExplode();
        yield return null;
    }

    /// <summary>
    /// Keeps the partner if it is explosive and looks up its smart bomb, which BeginExplode tells
    /// about the chosen tile.
    /// </summary>
    protected override IEnumerator ExplodingSwap(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay) {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);

        if (swapPair is ExplosiveTile) {
            ExplosiveTile swapPairExplosive = swapPair as ExplosiveTile;
            reservedExplosiveData = swapPairExplosive;
            sb = _smartBombController.GetSmartBomb(swapPairExplosive);
            if (explodeSwapPair) {
                swapPair.Disappear(false, false);
            }
        }
        BeginExplode();

        yield return null;
    }

    /// <summary>
    /// Queues the radius only when the static active list exists.
    /// </summary>
    public void SendExplosionRadius(ExplosionRadius expRadius) {
        if (ExplosionRadius.expRadiuses != null) {
            sentExplosions.Add(expRadius);
        }
    }

    /// <summary>
    /// The parameter hides the static field of the same name, so this null check applies to the
    /// argument.
    /// </summary>
    public void SendExplosionRadius(List<ExplosionRadius> expRadiuses) {
        if (expRadiuses != null) {
            sentExplosions.AddRange(expRadiuses);
        }
    }
}
