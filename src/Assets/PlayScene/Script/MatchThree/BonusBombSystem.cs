/*
 * Each time the system executes after a move, it either counts a solution combo or, when the board
 * has no solution, runs the end-of-level bonus phase. That phase first detonates remaining
 * explosive tiles one at a time. It then turns random tiles into bonus bombs, using the explosive
 * bonus from GameRule. Once no bombs remain to give, it schedules the win. The despawningBomb flag
 * and the turnEnd/bombSpawnerStart checks stop a running pass from being restarted on later ticks,
 * and StopCoroutineBonusBomb cancels both coroutines. Bombs are placed from one shared candidate
 * list, a share at level 2 first and the rest at level 0, so no tile is promoted twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Zenject;
using DG.Tweening;
using Fentaza.Dreamscapes;

public class BonusBombSystem : BaseSystem
{
    /// <summary>
    /// Resolved from the container on every read; assignments are ignored.
    /// </summary>
    private BonusBombSpawner _bonusBombSpawner { get { return _container.Resolve<BonusBombSpawner>(); } set { } }
    [Inject] private MatchThreeBoard grids;
    [Inject] private MatchThreeSetting _matchThreeSetting;
    [Inject] private MatchThreeRunningSystem _matchThreeRunningSystem;
    [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject] private GameRule _gameRule;
    [Inject] private GameController _gameController;
    [Inject] private SolutionCheckerSystem _solutionCheckerSystem;
    [Inject] private CoroutineManager _coroutineManager;
    [Inject] private DiContainer _container;
    [Inject] private WinSystem winSystem;

    /// <summary>
    /// Tiles already promoted in the current spawn pass, kept out of the candidate list.
    /// </summary>
    private List<Tile> chosenPromotedTile = new List<Tile>();
    /// <summary>
    /// Read from GameRule at the start and end of each pass. A positive value makes the next idle
    /// tick spawn again instead of winning.
    /// </summary>
    private int expectedExplosiveCount;//current explosive spawning count
    /// <summary>
    /// True while Coroutine_DespawnExplosive runs, so ticks in that time do nothing.
    /// </summary>
    private bool despawningBomb = false;
    private float delayWinSeconds = 1.5f;

    private Coroutine coroutineSpawnBomb;
    private Coroutine coroutineDespawnBomb;

    //checking Solution, behave differently when bonus is spawned or win condition achieved
    protected override void ExecuteSystem()
    {
        if (_solutionCheckerSystem.CheckSolution())
        {
            bookKeepingMatchThreeData.solutionComboCount++;
        }
        else
        {
            if(despawningBomb)
                return;
            // Any explosive left on the board is detonated before bonus bombs are considered.
            if (DespawnExplosive())
            {
                bookKeepingMatchThreeData.solutionComboCount = 0;
            }
            else if(!_matchThreeRunningSystem.turnEnd || !bookKeepingMatchThreeData.bombSpawnerStart)
            {
                // Entered only when the turn has not ended or the bonus phase has not begun.
                // Setting turnEnd keeps later ticks from entering again while the spawn runs.
                bookKeepingMatchThreeData.solutionComboCount = 0;
                _matchThreeRunningSystem.turnEnd = true;
                // The first entry always spawns. After that, it spawns only while bombs are still
                // expected; otherwise it waits delayWinSeconds and calls OnWin.
                if (!bookKeepingMatchThreeData.bombSpawnerStart || expectedExplosiveCount > 0)
                {
                    coroutineSpawnBomb = _coroutineManager.StartCoroutine(SpawningBonusBomb());
                }
                else
                {
                    _coroutineManager.StartDelayCoroutine(OnWin, delayWinSeconds);
                }
            }
        }
    }

    private void OnWin()
    {
        winSystem.OnWin();
    }
    
    /// <summary>
    /// Returns at the first undecorated explosive found; the coroutine then detonates all of them.
    /// </summary>
    public bool DespawnExplosive()
    {
        int maxRow = grids.Count;
        int maxColumn = 0;
        for (int r = 0; r < maxRow; r++)
        {
            var row = grids[r];
            maxColumn = row.Count;
            for (int c = 0; c < maxColumn; c++)
            {
                if (row[c].HasTile() && row[c].tile.IsExplosive && !row[c].HasTileDecoration())
                {
                    despawningBomb = true;
                    coroutineDespawnBomb = _coroutineManager.StartCoroutine(Coroutine_DespawnExplosive());
                    return true;
                }
            }
        }

        return false;
    }

    private IEnumerator Coroutine_DespawnExplosive()
    {
        WaitForSeconds waitDelayExplode = new WaitForSeconds(_matchThreeSetting.sugarRushExplodeDelay);
        // Pulling is disabled while bombs go off and re-enabled only after every explosion radius
        // has finished.
        grids.SetGridEnablePull(false);
        int gridCount = grids.Count;
        int tempCount = 0;
        for (int r = 0; r < gridCount; r++)
        {
            var tempGrids = grids[r];
            tempCount = tempGrids.Count;
            for (int c = 0; c < tempCount; c++)
            {
                if (tempGrids[c].HasTile() && tempGrids[c].tile.IsExplosive && !tempGrids[c].HasTileDecoration())
                {
                    // Only bombs detonated before the first despawn pass completes are tagged as
                    // kept by the player.
                    if (!bookKeepingMatchThreeData.despawnBombStarted)
                    {
                        ((ExplosiveTile) tempGrids[c].tile).analytics_bombSource = Fentaza.Dreamscapes
                            .AnalyticsConst.BombSource.PLAYER_KEEP;
                    }
                    tempGrids[c].tile.Despawn(null, true, false, true);
                    // Waits sugarRushExplodeDelay after each detonation, so bombs go off one by
                    // one.
                    yield return waitDelayExplode;
                }
            }
        }
        
        // Polls each frame until the static ExplosionRadius list is empty.
        while (ExplosionRadius.expRadiuses.Count > 0)
            yield return null;
        grids.SetGridEnablePull(true);
        despawningBomb = false;
        // Marks that one despawn pass has completed, which stops later passes from retagging bomb
        // sources.
        bookKeepingMatchThreeData.despawnBombStarted = true;
        yield return null;
    }
    
    public List<Tile> GetTileCandidateForBonusBomb()
    {
        int maxRow = grids.Count;
        int maxColumn = 0;
        List<Tile> tmpTile = new List<Tile>();
        for (int r = 0; r < maxRow; r++)
        {
            var tmpGridRow = grids[r];
            maxColumn = tmpGridRow.Count;
            for (int c = 0; c < maxColumn; c++)
            {
                // Undecorated, non-explosive tiles not yet promoted in this pass.
                if (tmpGridRow[c].HasTile() && !tmpGridRow[c].tile.IsExplosive && !tmpGridRow[c].HasTileDecoration() && !chosenPromotedTile.Contains(tmpGridRow[c].tile))
                {
                    tmpTile.Add(tmpGridRow[c].tile);
                }
            }
        }

        return tmpTile;
    }

    /// <summary>
    /// Clears both handles so a stopped coroutine is not stopped again.
    /// </summary>
    public void StopCoroutineBonusBomb() {
        if (coroutineSpawnBomb != null) {
            _coroutineManager.StopCoroutine (coroutineSpawnBomb);
            coroutineSpawnBomb = null;
        }
        if (coroutineDespawnBomb != null) {
            _coroutineManager.StopCoroutine(coroutineDespawnBomb);
            coroutineDespawnBomb = null;
        }
    }

    IEnumerator SpawningBonusBomb()
    {
        // The first pass records the progress baseline and start time and marks the bonus phase as
        // started.
        if (!bookKeepingMatchThreeData.bombSpawnerStart)
        {
            _gameRule.lastProgress = _gameRule.currentProgress;
            bookKeepingMatchThreeData.bombRushBegin = Time.time;
            bookKeepingMatchThreeData.bombSpawnerStart = true;
        }
        expectedExplosiveCount = _gameRule.GetExplosiveBonus();

        _gameController.ChangeGameState(GameState.ON_EXTRA_BOMB);

        chosenPromotedTile = new List<Tile>();
        var tileCandidates = GetTileCandidateForBonusBomb();

        if (expectedExplosiveCount > 0 && tileCandidates.Count > 0)
        {
            // Example: percentage 0.3 with 7 expected bombs gives floor(2.1) = 2 level-2 bombs,
            // leaving 5 at level 0.
            int bomb2Count = (int)Mathf.Floor(_matchThreeSetting.bonusExplosionLevelTwoPercentage * expectedExplosiveCount);
            // Yielding the started coroutine waits for every level-2 bomb before placing level-0
            // bombs.
            yield return _coroutineManager.StartCoroutine(SpawningBonusBombWithLevel(tileCandidates, 2, bomb2Count));

            // The level-2 pass removes the tiles it uses, so this is skipped once candidates run
            // out.
            if (tileCandidates.Count > 0)
            {
                int bomb1Count = expectedExplosiveCount - bomb2Count;
                yield return _coroutineManager.StartCoroutine(SpawningBonusBombWithLevel(tileCandidates, 0, bomb1Count));
            }

            // Re-read after each placed bomb has lowered progress, so ExecuteSystem can decide
            // whether another pass is due.
            expectedExplosiveCount = _gameRule.GetExplosiveBonus();
            chosenPromotedTile.Clear();
        }
        else
        {
            // With nothing to spawn, the turn is reopened and the game moves to its finishing
            // state.
            _matchThreeRunningSystem.turnEnd = false;
            _gameController.ChangeGameState(GameState.ON_FINISHING);
        }

        coroutineSpawnBomb = null;
    }

    /// <summary>
    /// Draws random candidates until bombCount tiles are promoted or the list is empty. Each
    /// promoted tile is removed from tileCandidates, so the caller's list shrinks as well.
    /// </summary>
    IEnumerator SpawningBonusBombWithLevel(List<Tile> tileCandidates, int level, int bombCount)
    {
        WaitForSeconds waitSpawnTime = new WaitForSeconds(_matchThreeSetting.spawnBonusExplosionDelay);
        Tile chosenTile = null;
        int i = 0;
        while (i < bombCount)
        {
            chosenTile = tileCandidates[UnityEngine.Random.Range(0, tileCandidates.Count)];
            // A tile destroyed since collection compares equal to null under Unity's equality. It
            // is only logged and stays in the list, so it can be drawn again.
            if (chosenTile == null)
            {
                Debug.Log("Searching for bombs lvl " + (level + 1));
            }
            else if (!chosenPromotedTile.Contains(chosenTile))
            {
                _bonusBombSpawner.SpawnBonusBombParticle(level, chosenTile);
                chosenPromotedTile.Add(chosenTile);
                _gameRule.DecreaseProgressForBonusExplosive();
                i++;

                tileCandidates.Remove(chosenTile);
                if (tileCandidates.Count == 0)
                {
                    break;
                }
            }

            // Waits after every draw, including draws that placed no bomb.
            yield return waitSpawnTime;
        }
    }

}
