/*
 * Connects bonus coin signals to the coin spawner, and arrived coins to bookkeeping. Each
 * BonusCoinSpawnedSignal spawns a flying coin. Each arrival passes the coin's value and the
 * current game state to TryToAddBonusBombGoldText.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using Zenject;

public class BonusCoinTextUpdater : MonoBehaviour
{
    [Inject] GameConfigGetter gameConfigGetter;
    [Inject] BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject] BonusCoinSpawnedSignal bonusCoinSpawnSignal;
    [Inject] GameController gameController;

    BonusCoinCollectSpawner bonusCoinCollectSpawner;

    void Awake()
    {
        // Requires a BonusCoinCollectSpawner on the same object; Awake runs before OnEnable, so it
        // is set before the event is subscribed.
        bonusCoinCollectSpawner = GetComponent<BonusCoinCollectSpawner>();
    }
    void OnEnable()
    {
        //subscribe the bonus coin spawned event :D.
        bonusCoinSpawnSignal.Listen(HandleOnBonusCoinSpawn);
        bonusCoinCollectSpawner.onCoinCollectedEvent += OnCoinUpdate;
    }
    void OnDisable()
    {
        //unsubscribe the bonus coin spawned event :D.
        bonusCoinSpawnSignal.Unlisten(HandleOnBonusCoinSpawn);
        bonusCoinCollectSpawner.onCoinCollectedEvent -= OnCoinUpdate;
    }

    //handle the bonus coin spawn event
    void HandleOnBonusCoinSpawn(int coinValue, Transform spawnPosition)
    {
        bonusCoinCollectSpawner.SpawnCoin(spawnPosition, coinValue);
    }


    public void OnCoinUpdate(int coinValue)
    {
        // Uses the game state at the moment the coin arrives, not when it was spawned.
        bookKeepingMatchThreeData.TryToAddBonusBombGoldText(coinValue, gameController.currentGameState);
    }
}
