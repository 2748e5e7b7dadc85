/*
 * Works out how many coins a sugar rush would award as soon as the sugar-rush-begin signal fires,
 * and lets the player skip the rush. Skipping awards that amount at once and triggers the win. The
 * total is stored on bookKeepingMatchThreeData, so SkipSugarRush depends on the signal having
 * fired first; otherwise it uses whatever value is already stored there.
 */
using UnityEngine;

public class SkipSugarRushSystem : Zenject.IInitializable, System.IDisposable
{
    [Zenject.Inject]
    private MatchThreeBoard board;
    [Zenject.Inject]
    private WinSystem winSystem;
    [Zenject.Inject]
    private GameRule gameRule;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.LevelData levelData;
    [Zenject.Inject]
    private BonusBombSystem bonusBombSystem;
    [Zenject.Inject]
    private GameController gameController;
    [Zenject.Inject]
    private GameConfigGetter gameConfigGetter;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.BookKeepingMatchThreeAnalyticsData bookKeepingMatchThreeAnalyticsData;
    [Zenject.Inject]
    private MatchThreeSetting matchThreeSetting;
    [Zenject.Inject]
    private MatchThreeAssets matchThreeAssets;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.MatchThreeSignal.SugarRushBeginSignal sugarRushBeginSignal;
    
    #region Attributes
    private bool sugarRushBegin;
    #endregion

    #region IInitializable Implementation
    public void Initialize()
    {
        sugarRushBeginSignal.Listen(HandleSugarRushBegin);
    }
    #endregion

    #region IDisposable Implementation
    public void Dispose()
    {
        sugarRushBeginSignal.Unlisten(HandleSugarRushBegin);
    }
    #endregion

    #region Methods
    public void SkipSugarRush()
    {
        // Does nothing unless bomb despawning or bomb spawning has started.
        if (!bookKeepingMatchThreeData.despawnBombStarted && !bookKeepingMatchThreeData.bombSpawnerStart)
        {
            return;
        }

        // Acts only on a won level that is not already in the ON_WIN state, so a repeated skip
        // does not call OnWin again.
        if (bookKeepingMatchThreeData.Win && gameController.currentGameState != GameState.ON_WIN)
        {
            bonusBombSystem.StopCoroutineBonusBomb();
            // Replaces the collected coin and its text value with the precomputed total instead of
            // adding to them.
            bookKeepingMatchThreeData.collectedCoin.Value = bookKeepingMatchThreeData.sugarRushCalculatedCoin;
            bookKeepingMatchThreeData.collectedCoinText.Value = bookKeepingMatchThreeData.sugarRushCalculatedCoin;
            bookKeepingMatchThreeAnalyticsData.isSugarRushSkipped = true;

            winSystem.OnWin();
        }
    }
    #endregion

    #region Handlers
    private void HandleSugarRushBegin()
    {
        AssignSugarRushCalculatedCoin();
    }
    #endregion

    #region Private Methods
    private void AssignSugarRushCalculatedCoin()
    {
        // Total = base coin for finishing the level, plus per-bomb coin for each explosive on the
        // board, plus coin for the bonus bombs the rush would create.
        int calculatedCoin = 0;

        //ASSIGN COIN FROM COMPLETE LEVEL
        if (levelData.IsHardLevel)
        {
            calculatedCoin += (int)gameConfigGetter.GameConfig_Gameplay_GetBaseCoinPerHardLevel().Value;
        }
        else
        {
            calculatedCoin += (int)gameConfigGetter.GameConfig_Gameplay_GetBaseCoinPerNormalLevel().Value;
        }

        //ASSIGN COIN FROM EXPLOSIVE
        board.ExecuteActionOnAllTile(
            (tile =>
            {
                // Only undecorated explosives count, and each adds the per-bomb coin for its
                // explosive type.
                if (tile.IsExplosive && !tile.HasDecoration())
                {
                    ExplosiveTile explosiveTile = (ExplosiveTile)tile;
                    calculatedCoin += (int)gameConfigGetter.GameConfig_Gameplay_GetSugarRushCoinPerBomb(explosiveTile.ExplosiveData.explosiveType).Value;
                }
            })
        );

        //SUGAR RUSH = Multiple Specific Level Bomb + Multiple Small Bombs
        int explosiveBonus = gameRule.GetExplosiveBonus();
        // The bonus is split between the explosive at asset index 2 and the one at index 0. With a
        // percentage of 0.25 and a bonus of 10, floor(2.5) gives 2 index-2 bombs and 8 index-0
        // bombs, so the coin added is 2 × specificBombCoin + 8 × restOfBombCoin.
        int specificLevelBombsCount = (int)Mathf.Floor(matchThreeSetting.bonusExplosionLevelTwoPercentage * explosiveBonus);
        int restOfBombsCount = explosiveBonus - specificLevelBombsCount;

        int specificBombCoin = (int)gameConfigGetter.GameConfig_Gameplay_GetSugarRushCoinPerBomb(matchThreeAssets.GetExplosiveDataIndex(2).explosiveType).Value;
        int restOfBombCoin = (int)gameConfigGetter.GameConfig_Gameplay_GetSugarRushCoinPerBomb(matchThreeAssets.GetExplosiveDataIndex(0).explosiveType).Value;

        calculatedCoin += specificLevelBombsCount * specificBombCoin;
        calculatedCoin += restOfBombsCount * restOfBombCoin;

        bookKeepingMatchThreeData.sugarRushCalculatedCoin = calculatedCoin;
        Debug.Log("CALCULATED COIN " + bookKeepingMatchThreeData.sugarRushCalculatedCoin);
    }
    #endregion
}
