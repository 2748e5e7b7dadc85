/*
 * Launches bonus bomb particles from this object's position toward target tiles and tracks the
 * ones still flying. Each particle calls RemoveBonusBombParticle when it arrives, and the game
 * moves to ON_FINISHING once the list is empty.
 */
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using Fentaza.Dreamscapes;

public class BonusBombSpawner : MonoBehaviour
{
    [Inject] private GameController _gameController;
    [Inject] private DiContainer _container;
    [Inject(Id = "DynamicPoolExplosion")] private DynamicPoolManager _dynamicPoolManager;

    List<BonusBombParticle> bonusBombParticles;

    public GameObject bonusBombParticlePrefab;

    void Awake()
    {
        bonusBombParticles = new List<BonusBombParticle>();
    }

    public void SpawnBonusBombParticle(int index, Tile t)
    {
        BonusBombParticle bonusBombParticle = _dynamicPoolManager.SpawnObject(bonusBombParticlePrefab, transform.position)
            .GetComponent<BonusBombParticle>();

        // Sets the position again after the pool returns the object.
        bonusBombParticle.transform.position = transform.position;

        bonusBombParticle.SetTarget(index, t);

        bonusBombParticles.Add(bonusBombParticle);
    }

    public void RemoveBonusBombParticle(BonusBombParticle bbp)
    {
        bonusBombParticles.Remove(bbp);

        // The count is checked after every call, even if bbp was not in the list, so a call with
        // no particles in flight also changes the state.
        if (bonusBombParticles.Count == 0)
        {
            _gameController.ChangeGameState(GameState.ON_FINISHING);
        }
    }
}
