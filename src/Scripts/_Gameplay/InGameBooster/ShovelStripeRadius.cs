/*
 * Cross-shaped explosion: from one target grid it spawns four stripe explosions from a pool, going
 * up, down, left and right. On first use, Explode registers the instance in the shared
 * ExplosionRadius list, moves it onto the grid and starts a coroutine. The coroutine sets the game
 * state to ON_EXPLODE, fires the four stripes and calls FinishExploding right after starting them.
 */
using System.Collections;
using System.Collections.Generic;
using TinyCore.UnityEditor;
using Fentaza.Dreamscapes;
// using Fentaza.Dreamscapes.Asset;
using Fentaza.Dreamscapes.Audio;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;

public class ShovelStripeRadius : ExplosionRadius
{
    [Inject]
    MatchThreeSpecialSetting _specialSetting;

    [Inject]
    Fentaza.Dreamscapes.Audio.MatchPoolAudioControlSystem matchPoolAudioController;

    public GameObject stripeBombRadiusPrefab;

    public override void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair)
    {
        // Passes the area enable delay setting as the useDelay flag.
        Explode(explosionData, grid, swapPair, _specialSetting.areaEnableDelay);
    }

    protected override IEnumerator Exploding(ExplosiveTile explosionData, GridTile grid, bool useDelay)
    {
        // explosionData that is not a stripe becomes null here, so OnExplode then needs a non-null
        // grid.
        yield return OnExplode(explosionData as StripeExplosiveTile, null, grid, useDelay);
    }

	public IEnumerator OnExplode(StripeExplosiveTile stripe, Tile swapPair, GridTile targetGrid, bool useDelay)
    {
        _gameController.ChangeGameState(GameState.ON_EXPLODE);

        if (targetGrid == null)
        {
            targetGrid = stripe.grid;
        }

        Vector3 dir1 = Vector3.up;
        Vector3 dir2 = Vector3.down;
        Vector3 dir3 = Vector3.left;
        Vector3 dir4 = Vector3.right;

        StripeBombRadius exp1 = SummonStripeRadius(dir1);
        StripeBombRadius exp2 = SummonStripeRadius(dir2);

        StripeBombRadius exp3 = SummonStripeRadius(dir3);
        StripeBombRadius exp4 = SummonStripeRadius(dir4);

        // Only the up and down stripes exclude the target grid; the left and right stripes keep
        // it.
        exp1.AddExceptionGrid(targetGrid);
        exp2.AddExceptionGrid(targetGrid);

        exp1.Explode(targetGrid, swapPair, useDelay);
        exp2.Explode(targetGrid, swapPair, useDelay);

        exp3.Explode(targetGrid, swapPair, useDelay);
        exp4.Explode(targetGrid, swapPair, useDelay);

        FinishExploding();

        yield return null;
    }

    public override void Explode(ExplosiveTile explosionData, GridTile grid, Tile swapPair, bool useDelay)
    {
        if (!isExploded)
        {
            isExploded = true;
            isAlive = true;

            if (ExplosionRadius.expRadiuses == null)
            {
                ExplosionRadius.expRadiuses = new List<ExplosionRadius>();
            }
            // The coroutine starts only when this instance is newly added to the shared list, so a
            // repeated Explode does nothing.
            if (!ExplosionRadius.expRadiuses.Contains(this))
            {
                ExplosionRadius.expRadiuses.Add(this);
                transform.position = grid.transform.position;

                StartCoroutine(Exploding(explosionData, grid, useDelay));
            }
        }
    }

    /// <summary>
    /// Spawns at this object's current position, which Explode has already moved onto the grid.
    /// explodeDirectly is passed to both stripe setup calls.
    /// </summary>
    public StripeBombRadius SummonStripeRadius(Vector3 dir, bool explodeDirectly = true)
    {
        StripeBombRadius exp = _dynamicPoolManager.SpawnObject(stripeBombRadiusPrefab, transform.position).GetComponent<StripeBombRadius>();
        exp.ReInit();
        exp.ReInitStripe(explodeDirectly);
        exp.SetDirection(dir, explodeDirectly);
        return exp;
    }
}
