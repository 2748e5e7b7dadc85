/*
 * Drives a stripe bomb's moving blast. Explode places the object on a grid, switches the game to
 * ON_EXPLODE, and optionally waits before BeginExplode turns on the collider and applies the
 * velocity reserved by SetDirection. While the blast flies, each grid trigger it enters is handled
 * only once: that grid's stripe tile is reversed, an explosion-force signal is fired, and the grid
 * is despawned. After leaving the board bounds, the blast is removed from the explosion radius.
 * After leaving the screen bounds, it is returned to its pool. The fields isExploded, isAlive,
 * activeStripe and despawnedGridTile together decide whether Update and the trigger do anything.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using Fentaza.Dreamscapes;

public class StripeBombRadius : ExplosionRadius
{

    [Inject]
    private MatchThreeSpecialSetting _specialSetting;

    private Camera _mainCamera;
    private StripeDirection stripeDirection;
    /// <summary>
    /// Grids already hit in this run, plus any grids added through AddExceptionGrid. Any grid in
    /// this list is skipped by the trigger.
    /// </summary>
    private List<GridTile> despawnedGridTile;
    private Rigidbody2D _rigid2D;
    /// <summary>
    /// Holds the travel velocity from SetDirection until BeginExplode applies it.
    /// </summary>
    private Vector2 reservedVelocity;
    private Collider2D collider2D;
    /// <summary>
    /// Cleared by BlockByBlocker, which stops any further grid hits for this run.
    /// </summary>
    private bool activeStripe = true;
    public GameObject stripeExplosionParticle;

    /// <summary>
    /// Ensures RemoveFromExplosionRadius runs only once per run, even though the object keeps
    /// flying after it leaves the board.
    /// </summary>
    private bool reachEndOfBoard;

    #region UNITY_METHODS

    protected override void Awake()
    {
        base.Awake();
        _rigid2D = GetComponent<Rigidbody2D>();
        collider2D = GetComponent<Collider2D>();
        despawnedGridTile = new List<GridTile>();
    }

    void Start()
    {
        _mainCamera = Camera.main;
    }

    void Update()
    {
        if (isAlive)
        {
            if (isExploded)
            {
                // Leaving the board only removes the blast from the explosion radius. The object
                // keeps moving until the screen check below.
                if (!reachEndOfBoard && !transform.position.IsBetween(_matchThreeSetting.minBoardPosition,_matchThreeSetting.maxBoardPosition))
                {
                    reachEndOfBoard = true;
                    RemoveFromExplosionRadius();
                }
                
                if (!transform.position.IsBetween(_matchThreeSetting.minScreenBound, _matchThreeSetting.maxScreenBound))
                {
					// isAlive is cleared before despawning, so Update and the trigger stop acting
					// on this run.
					isAlive = false;
					SetParticleOn(false);
					SetStripeParticleOn(false);
					dynamicPoolObject.DespawnPoolObject();
				}
            }
        }
    }

    #endregion

    public override void ReInit()
    {
        base.ReInit();
        transform.position = Vector3.zero;
		// Resetting this flag lets the next run remove itself from the explosion radius again.
		reachEndOfBoard = false;
    }

    public void SetDirection(Vector3 dir, bool explodeDirectly)
    {
        // x takes precedence, so a diagonal such as (1,1) counts as horizontal. A zero vector
        // keeps the previous direction.
        if (dir.x != 0)
        {
            stripeDirection = StripeDirection.HORIZONTAL;
        }
        else if (dir.y != 0)
        {
            stripeDirection = StripeDirection.VERTICAL;
        }

        // For example, dir (0,1) with a stripeBombSpeed of 10 reserves a velocity of (0,10).
        reservedVelocity = dir * _specialSetting.stripeBombSpeed;

        // When the blast does not explode directly, it starts moving now with its collider off, so
        // it hits no grids until BeginExplode turns the collider on.
        if (!explodeDirectly)
        {
            _rigid2D.velocity = reservedVelocity;
            collider2D.enabled = false;
        }
    }

    public void ReInitStripe(bool explodeDirectly)
    {
        // This also clears exception grids, so AddExceptionGrid has to be called after this method
        // for the exceptions to survive.
        despawnedGridTile.Clear();
        activeStripe = true;
        SetStripeParticleOn(false);
        reservedVelocity = Vector2.zero;
        _rigid2D.velocity = reservedVelocity;
    }

    /// <summary>
    /// Turns on the collider and the reserved motion together, and setting isExploded enables the
    /// bound checks in Update and the trigger handling.
    /// </summary>
    private void BeginExplode()
    {
        collider2D.enabled = true;
        _rigid2D.velocity = reservedVelocity;
        SetStripeParticleOn(true);

        isExploded = true;
    }

    private void SetStripeParticleOn(bool active)
    {
        if (stripeExplosionParticle != null)
        {
            stripeExplosionParticle.SetActive(active);
        }
    }

    public override void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair)
    {
        // Passes the stripeEnableDelay setting as the fourth argument of the inherited overload.
        Explode(explosionData, grid, swapPair, _specialSetting.stripeEnableDelay);
    }

    public virtual void Explode(GridTile grid, Tile swapPair, bool useDelay)
    {
        // The isExploded guard makes repeated calls in the same run do nothing. The expRadiuses
        // check also keeps this blast from being registered or started twice.
        if (!isExploded)
        {
            isExploded = true;
            isAlive = true;
            if (expRadiuses == null)
            {
                expRadiuses = new List<ExplosionRadius>();
            }

            if (!expRadiuses.Contains(this))
            {
                expRadiuses.Add(this);

                transform.position = grid.transform.position;
                StartCoroutine(Exploding(null, grid, useDelay));
            }
        }
    }

    /// <summary>
    /// The game state switches to ON_EXPLODE before the optional stripeInitialDelay wait, so other
    /// code sees the explosion as started during the delay.
    /// </summary>
    protected override IEnumerator Exploding(ExplosiveTile explosionData, GridTile grid, bool useDelay)
    {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);

        if (useDelay)
        {
            yield return AddDelay(_specialSetting.stripeInitialDelay);
        }

        SetParticleOn(true);
        BeginExplode();

        yield return null;
    }

    /// <summary>
    /// Follows the same steps as Exploding: state change, optional delay, then launch.
    /// </summary>
    protected override IEnumerator ExplodingSwap(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay)
    {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);

        if (useDelay)
        {
            yield return AddDelay(_specialSetting.stripeInitialDelay);
        }

        SetParticleOn(true);
        BeginExplode();

        yield return null;
    }

    public void AddExceptionGrid(GridTile grid)
    {
        if (despawnedGridTile == null)
        {
            despawnedGridTile = new List<GridTile>();
        }
        despawnedGridTile.Add(grid);
    }

    /// <summary>
    /// A grid is handled only while the blast is exploded, alive and not blocked. It is also
    /// handled only if the grid's layer is in gridMask and the grid is not already recorded.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (isExploded && isAlive && activeStripe)
        {
            if (HelperMethod.CompareLayer(other.gameObject.layer, _matchThreeSetting.gridMask))
            {
                GridTile grid = other.gameObject.GetComponent<GridTile>();
                if (grid != null && !despawnedGridTile.Contains(grid))
                {
                    // The grid is recorded before its effects run, so overlapping triggers on the
                    // same grid are handled once.
                    despawnedGridTile.Add(grid);

                    if (grid.HasTile())
                    {
                        // A stripe tile hit by this blast is passed this blast's direction.
                        if (grid.tile is StripeExplosiveTile)
                        {
                            ((StripeExplosiveTile)grid.tile).ReverseDirection(stripeDirection);
                        }
                    }

                    if (explosionForceSignal != null)
                    {
                        // The force uses range 2 around the grid's column and row, with
                        // stripeBombForceMultiplier as the base power.
                        float power = 2f;
                        explosionForceSignal.Fire(new ExplosionForceData(power, grid.column, grid.row, _specialSetting.stripeBombForceMultiplier));
                    }

                    DespawnGrid(grid, true);
                }
            }
        }
    }

    public override void BlockByBlocker()
    {
        // Only the first block has an effect. Later calls leave the velocity alone.
        if (activeStripe)
        {
            activeStripe = false;
            // The product is a Vector3 whose z is dropped when assigned to the Rigidbody2D
            // velocity. Speed 10 flings the blast at twice that rate, away from its position and
            // toward a random point near the origin.
            _rigid2D.velocity = (UnityEngine.Random.onUnitSphere - transform.position) * _specialSetting.stripeBombSpeed * 2f;
        }
    }
}
