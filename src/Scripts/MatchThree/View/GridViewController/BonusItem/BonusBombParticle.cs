/*
 * Flies a pooled particle in an arc from its spawn point to a target tile, then turns that tile
 * into the bomb given by an index and returns itself to the pool. SetTarget stores the index and
 * tile and starts the flight coroutine. On arrival, the particle reports to BonusBombSpawner so
 * the spawner can track the particles still in flight.
 */
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class BonusBombParticle : MonoBehaviour
{
    [Inject] private DiContainer _container;
    [Inject] private BonusBombSpawner _bonusBombSpawner;
    [Inject(Id = "DynamicPoolExplosion")] private DynamicPoolManager _dynamicPoolManager;

    /// <summary>
    /// -1 means no target has been set; in that case the coroutine does nothing.
    /// </summary>
    int _bombIndex = -1;

    Tile _targetTile;

    public GameObject changeBombEffectPrefab;

    public float yParabolicOffset = 2f;
    public float timeToArrive = 1f;

    public void SetTarget(int bombIndex, Tile t)
    {
        _bombIndex = bombIndex;
        _targetTile = t;

        StartCoroutine(MovingToTarget());
    }

    IEnumerator MovingToTarget()
    {
        if (_bombIndex != -1 && _targetTile != null)
        {
            float timer = 0;
            Vector3 origin = transform.position;

            // The flight ends within 0.1 units of the tile. Once the timer clamps at 1, the lerp
            // lands on the tile and the arc height is sin(π)=0, so the loop always exits by then.
            while (Mathf.Abs(Vector3.Distance(_targetTile.transform.position, transform.position)) >= 0.1f)
            {
                timer += Time.deltaTime / timeToArrive;

                if (timer > 1f)
                    timer = 1f;

                // Arc height is zero at both ends and peaks at the midpoint; with the default
                // offset of 2, it is 2 units at timer 0.5.
                float h = Mathf.Sin(Mathf.PI * timer) * yParabolicOffset;

                transform.position = Vector3.Lerp(origin, _targetTile.transform.position, timer) + Vector3.up * h;
                yield return null;
            }

            transform.position = _targetTile.transform.position;
            // The tile's current piece is despawned before the tile is converted to the explosive
            // index.
            _targetTile.DespawnTileOnly();
            var et = _targetTile.TurnToExplosiveIndex(_bombIndex, null, false);
            if (et is StripeExplosiveTile)
            {
                var tileEx = (StripeExplosiveTile)et;
                tileEx.ReRandomDirection();
            }
            // Removing the last particle switches the game state to ON_FINISHING, before this
            // particle is tagged and despawned.
            if (_bonusBombSpawner != null)
                _bonusBombSpawner.RemoveBonusBombParticle(this);

            //Stats :)
			et.analytics_bombSource = AnalyticsConst.BombSource.BONUS_RULE;
            GameObject particle = _dynamicPoolManager.SpawnObject(changeBombEffectPrefab, transform.position);
            particle.transform.position = this.transform.position;

            _dynamicPoolManager.DespawnObject(GetComponent<DynamicPoolObject>());
        }

        yield return null;
    }
}
