/*
 * Owns the pooled bonus coins. SpawnCoin takes a coin from the DynamicPoolManager on this object,
 * initialises it, launches it and tracks it in coinCollectParticleList. OnCoinCollected raises
 * onCoinCollectedEvent with the coin's value, returns the coin to the pool and stops tracking it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusCoinCollectSpawner : MonoBehaviour
{
    DynamicPoolManager dynamicPoolManagerCoin;

    [HideInInspector]
    public List<BonusCoinCollectParticle> coinCollectParticleList;

    public Transform collectPoint;
    public GameObject bonusCollectCoinPrefab;

    public event Action<int> onCoinCollectedEvent;

    void Awake()
    {
        coinCollectParticleList = new List<BonusCoinCollectParticle>();
        // The pool manager must sit on the same GameObject.
        dynamicPoolManagerCoin = GetComponent<DynamicPoolManager>();
    }

    public void OnCoinCollected(BonusCoinCollectParticle coin)
    {
        if (onCoinCollectedEvent != null)
        {
            // With no subscribers the value is dropped, but the coin is still despawned.
            onCoinCollectedEvent(coin.coinValue);
        }
        dynamicPoolManagerCoin.DespawnObject(coin.GetComponent<DynamicPoolObject>());
        coinCollectParticleList.Remove(coin);
    }

    public void SpawnCoin(Transform spawnPosition, int coinValue)
    {
        BonusCoinCollectParticle newCoin = dynamicPoolManagerCoin.SpawnObject(bonusCollectCoinPrefab, spawnPosition.position).GetComponent<BonusCoinCollectParticle>();
        newCoin.Init(this, collectPoint, coinValue);
        newCoin.StartCollectAnimation();
        coinCollectParticleList.Add(newCoin);
    }
}
