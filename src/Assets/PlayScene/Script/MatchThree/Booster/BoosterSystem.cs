/*
 * Places pre-game booster explosives on the match-three board and deducts the player's booster
 * stock once the first move is made. The SpawnInitBooster overloads reduce amounts, types or
 * booster data to a flat list of ExplosiveData. The last overload places that list on randomly
 * chosen matchable tiles, preferring tiles with no explosive neighbour. Only the generic overload
 * fires the spawned signal. Initialize must run before the first move for stock to be deducted,
 * and Dispose removes that listener.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Zenject;
using Fentaza.Dreamscapes;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;
using Core;

public class BoosterSystem : BaseSystem, IInitializable, IDisposable
{
    [Inject] private MatchThreeBoard grids;
    [Inject] private MatchThreeAssets matchThreeAsset;
    [Inject] private MatchThreeSignal.PlayerFirstMoveSignal firstMoveSignal;
    [Inject] private MatchThreeSignal.InitBoosterSpawnedSignal initBoosterSpawnedSignal;
    [Inject] private PlayerBoosterDataMutator playerBoosterDataMutator;
    [Inject] private BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;

    /// <summary>
    /// Set on the first move and never reset, so the deduction runs at most once per instance even
    /// if the signal fires again.
    /// </summary>
    private bool boosterDecreased;
    protected override void ExecuteSystem()
    {
    }

    public void Initialize()
    {
        firstMoveSignal.Listen(HandlePlayerFirstMove);
    }

    public void Dispose()
    {
        firstMoveSignal.Unlisten(HandlePlayerFirstMove);
    }

    private void HandlePlayerFirstMove()
    {
        if (!boosterDecreased)
        {
            boosterDecreased = true;
            // With no init boosters recorded, the flag is still set and nothing is deducted.
            if (!ReferenceEquals(bookKeepingMatchThreeLoadData.initBoosters, null))
            {
                for (int i = 0; i < bookKeepingMatchThreeLoadData.initBoosters.Count; i++)
                {
                    // One unit is used per list entry, so a booster type listed twice is deducted
                    // twice.
                    playerBoosterDataMutator.UseBoosterAmount(bookKeepingMatchThreeLoadData.initBoosters[i].boosterType, 1); 
                }
            }
        }
    }

    /// <summary>
    /// Spawn empty explosive tile into boards.
    /// </summary>
    /// <param name="explosiveAmountList"></param>
    /// <returns>List spawned explosive tile</returns>
    public List<ExplosiveTile> SpawnInitBooster(List<ExplosiveAmountData> explosiveAmountList)
    {
        // A null list yields an empty result instead of throwing.
        if(ReferenceEquals(explosiveAmountList, null))
            return new List<ExplosiveTile>();
        List<ExplosiveType> explosiveTypeList = new List<ExplosiveType>();
        for (int i = 0; i < explosiveAmountList.Count; i++)
        {
            // Expands counts into repeated entries: amounts {A: 2, B: 1} become [A, A, B]. An
            // amount of zero or less adds nothing.
            for (int j = 0; j < explosiveAmountList[i].amount; j++)
            {
                explosiveTypeList.Add(explosiveAmountList[i].explosiveType);
            }
        }

        return SpawnInitBooster(explosiveTypeList);
    }

    /// <summary>
    /// Spawn empty explosive tile into boards.
    /// </summary>
    /// <param name="explosiveTypeList"></param>
    /// <returns>List spawned explosive tile</returns>
    public List<ExplosiveTile> SpawnInitBooster(List<ExplosiveType> explosiveTypeList)
    {
        if(ReferenceEquals(explosiveTypeList, null))
            return new List<ExplosiveTile>();
        List<ExplosiveData> explosiveList = new List<ExplosiveData>();
        for (int i = 0; i < explosiveTypeList.Count; i++)
        {
            ExplosiveData expData = matchThreeAsset.GetExplosiveData(explosiveTypeList[i]);
            // Types with no explosive data are dropped, so fewer tiles than requested may be
            // spawned.
            if (expData != null)
            {
                explosiveList.Add(expData);
            }
        }

        return SpawnInitBooster(explosiveList);
    }

    /// <summary>
    /// Spawn empty explosive tile into boards.
    /// </summary>
    /// <param name="booster"></param>
    /// <returns>List spawned explosive tile</returns>
    public List<ExplosiveTile> SpawnInitBooster<T>(List<T> booster) where T : IExplosiveBoosterData
    {
        if(ReferenceEquals(booster, null))
            return new List<ExplosiveTile>();
        List<ExplosiveData> explosiveList = new List<ExplosiveData>();
        for (int i = 0; i < booster.Count; i++)
        {
            // A booster can contribute several explosives, and they keep the order of the booster
            // list, which is the order they are placed in.
            explosiveList.AddRange(booster[i].Explosives);
        }

        // This list is typed as List<ExplosiveData>, so the call resolves to the non-generic
        // overload rather than recursing here.
        var tmpResult = SpawnInitBooster(explosiveList);
        // Callers going through the amount or type overloads reach the ExplosiveData overload
        // directly, so they do not trigger this signal.
        initBoosterSpawnedSignal.Fire(tmpResult);
        return tmpResult;
    }
    
    /// <summary>
    /// Spawn empty explosive tile into boards.
    /// </summary>
    /// <param name="booster"></param>
    /// <returns>List spawned explosive tile</returns>
    public List<ExplosiveTile> SpawnInitBooster(List<ExplosiveData> booster)
    {
        List<ExplosiveTile> spawnedExplosives = new List<ExplosiveTile>();
        if(ReferenceEquals(booster, null))
            return spawnedExplosives;
        if (booster != null && booster.Count > 0)
        {
            // Regular candidates have no adjacent explosive. Tiles in the extra pool are used only
            // once the regular pool is empty.
            var tmpSpawnCandidates = new List<Tile>();
            var tmpSpawnExtraCandidates = new List<Tile>();
            int gridRow = 0;
            for (int r = 0, maxRow = grids.Count; r < maxRow; r++)
            {
                gridRow = grids[r].Count;
                var gridList = grids[r];
                for (int c = 0; c < gridRow; c++)
                {
                    // A tile qualifies only if it exists, is not already explosive, is matchable
                    // and entity-matchable, and carries no decoration.
                    bool isTileValid = gridList[c].HasTile() && !gridList[c].tile.IsExplosive && gridList[c].tile.IsMatchable() && gridList[c].tile.IsEntityMatchable() && !gridList[c].tile.HasDecoration();
                    bool hasExtraExplosiveAdjacent = isTileValid && gridList[c].tile.IsAdjacentTilesContainExplosive();
                    if (hasExtraExplosiveAdjacent)
                    {
                        tmpSpawnExtraCandidates.Add(gridList[c].tile);
                    }
                    else if (isTileValid)
                    {
                        tmpSpawnCandidates.Add(gridList[c].tile);
                    }
                }
            }

            if (tmpSpawnCandidates.Count > 0 || tmpSpawnExtraCandidates.Count > 0)
            {
                for (int i = 0, maxSpawn = booster.Count; i < maxSpawn; i++)
                {
                    Tile tileTarget = null;
                    if (tmpSpawnCandidates.Count > 0)
                    {
                        // After a random regular pick, its adjacent regular candidates are demoted
                        // to the extra pool. For example, if X and Y are neighbours and X is
                        // chosen, Y is only used once no other regular tile remains, which spreads
                        // the explosives apart.
                        tileTarget = tmpSpawnCandidates[UnityEngine.Random.Range(0, tmpSpawnCandidates.Count)];
                        var adjacents = tileTarget.GetAdjacentTiles();
                        for (int a = 0; a < adjacents.Count; a++)
                        {
                            if (tmpSpawnCandidates.Contains(adjacents[a]))
                            {
                                tmpSpawnCandidates.Remove(adjacents[a]);
                                if (!tmpSpawnExtraCandidates.Contains(adjacents[a]))
                                {
                                    tmpSpawnExtraCandidates.Add(adjacents[a]);
                                }
                            }
                        }
                    }
                    else if (tmpSpawnExtraCandidates.Count > 0)
                    {
                        tileTarget = tmpSpawnExtraCandidates[UnityEngine.Random.Range(0, tmpSpawnExtraCandidates.Count)];
                    }

                    if (tileTarget != null)
                    {
                        var tmpSpawned = SpawnExplosiveOnTile(booster[i], tileTarget);
                        // Removing the chosen tile from both pools keeps it from receiving a
                        // second explosive.
                        tmpSpawnCandidates.Remove(tileTarget);
                        tmpSpawnExtraCandidates.Remove(tileTarget);

                        spawnedExplosives.Add(tmpSpawned);
                    }
                    else
                    {
                        // When both pools are exhausted, the remaining explosives are skipped, so
                        // the returned list can be shorter than the input.
                        break;
                    }
                }
            }
        }
        return spawnedExplosives;
    }

    public ExplosiveTile SpawnExplosiveOnTile(ExplosiveData expData, Tile chosenTile)
    {
        // The existing tile content is cleared before the slot is turned into the explosive.
        chosenTile.DespawnTileOnly();
        var tmpSpawned = chosenTile.TurnToNewExplosive(expData, false);
        // The source is tagged before the spawned event fires, so listeners see it as coming from
        // a booster.
        tmpSpawned.analytics_bombSource = AnalyticsConst.BombSource.BOOSTER;
        tmpSpawned.FireBombSpawnedEvent();

        return tmpSpawned;
    }

    /// <summary>
    /// Linear scan over the recorded init boosters; it returns false when that list is null or
    /// empty.
    /// </summary>
    public bool InitBoosterContain(BoosterType boosterType)
    {
        if (!ReferenceEquals(bookKeepingMatchThreeLoadData.initBoosters, null))
        {
            for (int i = 0, max = bookKeepingMatchThreeLoadData.initBoosters.Count; i < max; i++)
            {
                if (bookKeepingMatchThreeLoadData.initBoosters[i].boosterType == boosterType)
                    return true;
            }
        }

        return false;
    }
}
