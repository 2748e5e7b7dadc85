/*
 * Shows a combo text effect at the board centre at the end of a turn, picking the effect from the
 * turn's combo count plus the number of bombs despawned during that turn. Initialize must run
 * first: it creates one pool per combo text prefab and subscribes to the end-turn and
 * bomb-despawned signals, and Dispose unsubscribes both. HandleBombDespawned adds to
 * despawnBombCountOnTurn, and HandleEndTurnSignal reads it, resets it to zero, then applies its
 * checks before spawning.
 */
using System;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using Zenject;
using ScottGarland;

public class MatchThreeComboViewController : IInitializable, IDisposable
{
    [Inject] private GameRule gameRule;
    [Inject] private MatchThreeSetting matchThreeSetting;
    [Inject] private MatchThreeSpecialAsset matchThreeSpecialAsset;
    [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;

    [Inject(Id = "DynamicPoolExplosion")] protected DynamicPoolManager _dynamicPoolManager;
    [Inject] private EndTurnSignal endTurnSignal;
    [Inject] private BombDespawnedSignal bombDespawnedSignal;

    /// <summary>
    /// Bombs despawned since the last end-turn signal; read and cleared by HandleEndTurnSignal.
    /// </summary>
    public int despawnBombCountOnTurn = 0;

    public void Initialize()
    {
        InitPool();
        endTurnSignal.Listen(HandleEndTurnSignal);
        bombDespawnedSignal.Listen(HandleBombDespawned);
    }

    public void Dispose()
    {
        endTurnSignal.Unlisten(HandleEndTurnSignal);
        bombDespawnedSignal.Unlisten(HandleBombDespawned);
    }

    void InitPool()
    {
        for (int i = 0, amount = matchThreeSpecialAsset.matchThreeComboTextEffectDataList.Count;
            i < amount; i++)
        {
            // Each combo prefab gets its own pool on the shared explosion pool manager, with one
            // starting instance and the FIFO expand method.
            _dynamicPoolManager.AddNewPool(matchThreeSpecialAsset.matchThreeComboTextEffectDataList[i].comboTextEffectPrefab,
                1,
                PoolExpandMethods.FIFO);
        }
    }

    void HandleEndTurnSignal()
    {
        int totalBombDespawned = despawnBombCountOnTurn;

        // The reset comes before the early returns, so the count never carries into the next turn,
        // even when no effect is shown.
        despawnBombCountOnTurn = 0;

        if (!bookKeepingMatchThreeData.tutorialEnd)
        {
            return;
        }

        if (bookKeepingMatchThreeData.Win)
        {
            return;
        }

        if (gameRule.CheckLose())
        {
            return;
        }

        // Lookup key is combo count plus bombs plus one; for example, 2 solution combos and 3
        // despawned bombs give key 6.
        MatchThreeComboTextEffectData mttd = matchThreeSpecialAsset
            .GetMatchThreeComboTextEffectData(bookKeepingMatchThreeData.solutionComboCount + totalBombDespawned + 1);

        // No effect is shown when no data exists for that key, or when its prefab is empty.
        if (mttd == null)
        {
            return;
        }

        if (mttd.comboTextEffectPrefab == null)
        {
            return;
        }

        GameObject g = _dynamicPoolManager.SpawnObject(mttd.comboTextEffectPrefab, matchThreeSetting.centerPosition);
    }

    void HandleBombDespawned(AnalyticsConst.BombType bombType, AnalyticsConst.BombSource bombSource)
    {
        despawnBombCountOnTurn++;
    }
}
