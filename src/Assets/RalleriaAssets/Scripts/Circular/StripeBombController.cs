/*
 * Clears a stripe tile's row or column by spawning pooled directional blast objects and firing
 * them, with larger patterns when the stripe was swapped with another stripe or an area bomb.
 * Exploding and ExplodingSwap cast the tile to StripeExplosiveTile and both hand off to the
 * OnExplode coroutine. OnExplode sets the game state to ON_EXPLODE, builds blasts through
 * SummonStripeRadius and fires them. In the stripe-plus-area case it runs two timed waves through
 * StripeAreaCombo before calling FinishExploding. All delays come from the injected special
 * setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ralleria.Constants;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Audio;
using UnityEngine;
using Zenject;

public class StripeBombController : ExplosionRadius
{
    [Inject] private MatchThreeSpecialSetting _specialSetting;
    
    [Inject] private MatchPoolAudioControlSystem matchPoolAudioController;
    /// <summary>
    /// Pooled once per blast direction; it must carry a StripeBombRadius component, or GetComponent
    /// in SummonStripeRadius returns null and the calls that follow it throw.
    /// </summary>
    public GameObject stripeBombRadiusPrefab;
    
    /// <summary>
    /// Passes the configured stripeEnableDelay as the extra argument to the base overload.
    /// </summary>
    public override void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair)
    {
        Explode(explosionData, grid, swapPair, _specialSetting.stripeEnableDelay);
    }
    
    /// <summary>
    /// The cast throws InvalidCastException for any tile that is not a StripeExplosiveTile; passing
    /// a null swap partner selects the plain single-stripe path in OnExplode.
    /// </summary>
    protected override IEnumerator Exploding(ExplosiveTile explosionData, GridTile grid, bool useDelay)
    {
        yield return OnExplode((StripeExplosiveTile) explosionData, null, grid, useDelay);
    }
    
    protected override IEnumerator ExplodingSwap(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay)
    {
        yield return OnExplode((StripeExplosiveTile) explosionData, swapPair, grid, useDelay);
    }

    public IEnumerator OnExplode(StripeExplosiveTile stripe, Tile swapPair, GridTile targetGrid, bool useDelay)
    {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);

        // With no target given, the stripe's own cell becomes the origin of every blast below.
        if (targetGrid == null)
        {
            targetGrid = stripe.grid;
        }
        
        // Any direction other than HORIZONTAL gets the vertical up/down pair.
        Vector3 dir1 = Vector3.up;
        Vector3 dir2 = Vector3.down;
        if (stripe.StripeDirection == StripeDirection.HORIZONTAL)
        {
            dir1 = Vector3.left;
            dir2 = Vector3.right;
        }

        StripeBombRadius exp1 = SummonStripeRadius(dir1);
        StripeBombRadius exp2 = SummonStripeRadius(dir2);
        exp2.AddExceptionGrid(targetGrid);
        
        if (swapPair != null)
        {
            // Two stripes form a cross. The first pair follows this stripe's axis and the second
            // pair is perpendicular to it, so a vertical stripe fires up, down, left and right
            // from targetGrid.
            if (swapPair is StripeExplosiveTile) //double stripe
            {
                var swapStripe = (StripeExplosiveTile) swapPair;
                // The partner is flagged and removed here, so only this controller's four blasts
                // fire for the combo.
                swapStripe.isExploded = true;
                
                if (stripe.StripeDirection == StripeDirection.VERTICAL)
                {
                    dir1 = Vector3.left;
                    dir2 = Vector3.right;
                }
                else
                {
                    dir1 = Vector3.up;
                    dir2 = Vector3.down;
                }
                StripeBombRadius exp3 = SummonStripeRadius(dir1);
                exp3.AddExceptionGrid(targetGrid);
                StripeBombRadius exp4 = SummonStripeRadius(dir2);
                exp4.AddExceptionGrid(targetGrid);
                swapStripe.Disappear();
                exp1.Explode(stripe, targetGrid, swapPair, useDelay);
                exp2.Explode(stripe, targetGrid, swapPair, useDelay);
                exp3.Explode(stripe, targetGrid, swapPair, useDelay);
                exp4.Explode(stripe, targetGrid, swapPair, useDelay);
            }
            else if (swapPair is ExplosiveTile && ((ExplosiveTile) swapPair).ExplosiveData.explosiveType == ExplosiveType.AREA)
            {
                ExplosiveTile expt = (ExplosiveTile) swapPair;
                
                // When stripeAreaGrid is set, it replaces the origin for the perpendicular and
                // neighbour blasts built after this point.
                if (stripe.stripeAreaGrid != null)
                {
                    targetGrid = stripe.stripeAreaGrid;
                }
                
                if (stripe.StripeDirection == StripeDirection.VERTICAL)
                {
                    dir1 = Vector3.left;
                    dir2 = Vector3.right;
                }
                else
                {
                    dir1 = Vector3.up;
                    dir2 = Vector3.down;
                }
                StripeBombRadius extra1 = SummonStripeRadius(dir1);
                extra1.AddExceptionGrid(targetGrid);
                StripeBombRadius extra2 = SummonStripeRadius(dir2);
                extra2.AddExceptionGrid(targetGrid);

                // A neighbour lookup gives null at the board edge, and that lane's blasts are then
                // never summoned. The null checks inside the lambdas skip the same lanes.
                GridTile neighbourUp = targetGrid.GetNeighbourGridFromArray(NeighbourDirection.TOP);
                StripeBombRadius exp3 = null;
                StripeBombRadius exp4 = null;
                if (neighbourUp != null)
                {
                    exp3 = SummonStripeRadius(Vector3.left);
                    exp3.AddExceptionGrid(neighbourUp);
                    exp4 = SummonStripeRadius(Vector3.right);
                    exp4.AddExceptionGrid(neighbourUp);
                }
                
                StripeBombRadius exp5 = null;
                StripeBombRadius exp6 = null;
                GridTile neighbourDown = targetGrid.GetNeighbourGridFromArray(NeighbourDirection.BOTTOM);
                if (neighbourDown != null)
                {
                    exp5 = SummonStripeRadius(Vector3.left);
                    exp5.AddExceptionGrid(neighbourDown);
                    exp6 = SummonStripeRadius(Vector3.right);
                    exp6.AddExceptionGrid(neighbourDown);
                }

                GridTile neighbourLeft = targetGrid.GetNeighbourGridFromArray(NeighbourDirection.LEFT);
                StripeBombRadius exp7 = null;
                StripeBombRadius exp8 = null;
                if (neighbourLeft != null)
                {
                    exp7 = SummonStripeRadius(Vector3.up);
                    exp7.AddExceptionGrid(neighbourLeft);
                    exp8 = SummonStripeRadius(Vector3.down);
                    exp8.AddExceptionGrid(neighbourLeft);
                }
                
                StripeBombRadius exp9 = null;
                StripeBombRadius exp10 = null;
                GridTile neighbourRight = targetGrid.GetNeighbourGridFromArray(NeighbourDirection.RIGHT);
                if (neighbourRight != null)
                {
                    exp9 = SummonStripeRadius(Vector3.up);
                    exp9.AddExceptionGrid(neighbourRight);
                    exp10 = SummonStripeRadius(Vector3.down);
                    exp10.AddExceptionGrid(neighbourRight);
                }
                // The area bomb is removed up front, because the widened stripe blasts take the
                // place of its own explosion.
                expt.Disappear(false);
                
                // Each wave list ends up with two actions: first the centre lane pair, then the
                // neighbour lanes. The stripe's own axis is put into the list that matches its
                // direction, so the horizontal wave always clears rows and the vertical wave
                // clears columns.
                List<Action> horizontalExplode = new List<Action>();
                List<Action> verticalExplode = new List<Action>();
                if (stripe.StripeDirection == StripeDirection.HORIZONTAL)
                {
                    horizontalExplode.Add(() =>
                    {
                        exp1.Explode(stripe, targetGrid, swapPair, useDelay);
                        exp2.Explode(stripe, targetGrid, swapPair, useDelay);
                    });
                    verticalExplode.Add(() =>
                    {
                        extra1.Explode(stripe, targetGrid, swapPair, useDelay);
                        extra2.Explode(stripe, targetGrid, swapPair, useDelay);
                    });
                }
                else
                {
                    verticalExplode.Add(() =>
                    {
                        exp1.Explode(stripe, targetGrid, swapPair, useDelay);
                        exp2.Explode(stripe, targetGrid, swapPair, useDelay);
                    });
                    horizontalExplode.Add(() =>
                    {
                        extra1.Explode(stripe, targetGrid, swapPair, useDelay);
                        extra2.Explode(stripe, targetGrid, swapPair, useDelay);
                    });
                }
                // This adds the rows above and below. Each pair is fired with its neighbour as the
                // target grid, not the centre cell.
                horizontalExplode.Add(() =>
                {
                    if (neighbourUp != null)
                    {
                        exp3.Explode(stripe, neighbourUp, swapPair, useDelay);
                        exp4.Explode(stripe, neighbourUp, swapPair, useDelay);
                    }

                    if (neighbourDown != null)
                    {
                        exp5.Explode(stripe, neighbourDown, swapPair, useDelay);
                        exp6.Explode(stripe, neighbourDown, swapPair, useDelay);
                    }
                });
                verticalExplode.Add(() =>
                {
                    if (neighbourLeft != null)
                    {
                        exp7.Explode(stripe, neighbourLeft, swapPair, useDelay);
                        exp8.Explode(stripe, neighbourLeft, swapPair, useDelay);
                    }

                    if (neighbourRight != null)
                    {
                        exp9.Explode(stripe, neighbourRight, swapPair, useDelay);
                        exp10.Explode(stripe, neighbourRight, swapPair, useDelay);
                    }
                });

                // The sequence is: signal, initial delay, horizontal wave, combo delay, signal
                // again, initial delay, audio, vertical wave. With an initial delay of 0.2, a
                // middle delay of 0.1 and a combo delay of 0.3, that is 0.2 + 2×0.1 + 0.3 + 0.2 +
                // 2×0.1 = 1.1 s before FinishExploding. Each nested coroutine finishes before the
                // next step.
                bombComboExecutedSignal.Fire(stripe, expt, targetGrid);
                yield return new WaitForSeconds(_specialSetting.stripeAreaComboInitialDelay);
                yield return StripeAreaCombo(horizontalExplode);

                yield return new WaitForSeconds(_specialSetting.stripeAreaComboDelay);
            
                bombComboExecutedSignal.Fire(stripe, expt, targetGrid);
                yield return new WaitForSeconds(_specialSetting.stripeAreaComboInitialDelay);
                // Explosion audio is played here only, before the second wave.
                matchPoolAudioController.PlayExplosiveAudio(ExplosiveType.STRIPE, true);
                yield return StripeAreaCombo(verticalExplode);
            }
            else
            {
                // A swap partner that is neither a stripe nor an area bomb gets the same two
                // blasts as a lone stripe.
                exp1.Explode(stripe, targetGrid, swapPair, useDelay);
                exp2.Explode(stripe, targetGrid, swapPair, useDelay);   
            }
        }
        else
        {
            exp1.Explode(stripe, targetGrid, swapPair, useDelay);
            exp2.Explode(stripe, targetGrid, swapPair, useDelay);
        }
        
        // In the combo path this runs only after both waves and all their waits are done. In the
        // other paths it runs right after the blasts are fired.
        FinishExploding();
        yield return null;
    }

    /// <summary>
    /// Invokes the actions in list order and waits stripeAreaMiddleDelay after each one, including
    /// the last. An empty list finishes at once. One WaitForSeconds instance is reused for every
    /// wait.
    /// </summary>
    IEnumerator StripeAreaCombo(List<Action> explosions)
    {
        int count = explosions.Count;
        var waitMiddle = new WaitForSeconds(_specialSetting.stripeAreaMiddleDelay);
        for (int i = 0; i < count; i++)
        {
            explosions[i].Invoke();
            yield return waitMiddle;
        }
    }

    /// <summary>
    /// Spawns at this controller's position. ReInit and ReInitStripe clear a reused pooled object
    /// before SetDirection aims it, so leftover state from an earlier use does not carry over. No
    /// caller in this class passes false for explodeDirectly.
    /// </summary>
    public StripeBombRadius SummonStripeRadius(Vector3 dir, bool explodeDirectly = true)
    {
        StripeBombRadius expDown = _dynamicPoolManager.SpawnObject(stripeBombRadiusPrefab, transform.position).GetComponent<StripeBombRadius>();
        expDown.ReInit();
        expDown.ReInitStripe(explodeDirectly);
        expDown.SetDirection(dir, explodeDirectly);
        return expDown;
    }
}
