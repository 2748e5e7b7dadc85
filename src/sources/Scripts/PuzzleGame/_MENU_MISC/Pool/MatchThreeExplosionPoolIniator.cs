/*
 * Pre-creates the explosion-effect pools for a level before play. Random-tile match explosions are
 * sized from the board's movable grid count or from each entry's limit. Each explosive's match and
 * radius prefabs get a fixed size of 8. Effects used by board tiles and decorations are first
 * counted per prefab into a dictionary, and one pool is then made per prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

[Serializable]
public class MatchThreeExplosionPoolIniator : BaseSystem
{
    [Inject(Id = "DynamicPoolExplosion")]
    private DynamicPoolManager _dynamicPoolManager;

    [Inject]
    private LevelData _levelData;

    [Inject]
    private MatchThreeBoard _matchThreeBoard;

    [Inject]
    private MatchThreeAssets _matchThreeAssets;

    /// <summary>
    /// Maps each effect prefab to the number of board objects that may spawn it. It is rebuilt on
    /// every run.
    /// </summary>
    private Dictionary<GameObject, int> optimizedExplosionCount;

    protected override void ExecuteSystem()
    {
        InitPool();
    }

    private void InitPool()
    {
        optimizedExplosionCount = new Dictionary<GameObject, int>();
        int fillableTile = 0;

        // Counts the grids that report IsMoveAble as the number of cells random tiles can fill.
        _matchThreeBoard.ExecuteActionOnAllGrid(delegate(GridTile obj) {
            if (obj.IsMoveAble())
            {
                fillableTile++;
            }
        });

        // With no movable grids, no random-tile pools are made at all.
        if (fillableTile > 0)
        {
            int randomTileLength = _levelData.RandomTilesList.Count;
            // This is integer division: 50 movable grids and 4 random tile entries give 12 per
            // pool.
            int randomTileRatio = fillableTile / randomTileLength;

            for (int i = 0; i < randomTileLength; i++)
            {
                // An entry with a Limit of -1 gets a pool sized by that ratio and grown with
                // DOUBLE. Any other Limit is used directly as the size, with ONE_TIME_DOUBLE.
                if (_levelData.RandomTilesList[i].Limit == -1)
                {
                    _dynamicPoolManager.AddNewPool(_levelData.RandomTilesList[i].TileData.matchExplosionPrefab, randomTileRatio, PoolExpandMethods.DOUBLE);
                }
                else
                {
                    _dynamicPoolManager.AddNewPool(_levelData.RandomTilesList[i].TileData.matchExplosionPrefab, _levelData.RandomTilesList[i].Limit, PoolExpandMethods.ONE_TIME_DOUBLE);
                }
            }
        }

        int explosivesLength = _matchThreeAssets.explosives.Count;
        // Each explosive gets two pools of 8, one for its match explosion and one for its radius
        // prefab.
        int explosionRadiusSpawnCount = 8;
        int explosiveSpawnCount = 8;
        for (int i = 0; i < explosivesLength; i++)
        {
            _dynamicPoolManager.AddNewPool(_matchThreeAssets.explosives[i].matchExplosionPrefab, explosiveSpawnCount, PoolExpandMethods.DOUBLE);
            _dynamicPoolManager.AddNewPool(_matchThreeAssets.explosives[i].explosiveRadiusPrefab, explosionRadiusSpawnCount, PoolExpandMethods.DOUBLE);
        }
        
        // Each tile adds one to its own effect prefab. Tiles without a prefab are skipped inside
        // AddOptimizedExplosionCount.
        _matchThreeBoard.ExecuteActionOnAllTile((Tile tile) => {
            
            AddOptimizedExplosionCount(tile.ExplosionEffectPrefab, 1);
            
        });

        // Each decoration adds one for each effect it could produce, so a decoration with three
        // possible effects adds one to each of the three.
        _matchThreeBoard.ExecuteActionOnAllGridDecoration((GridDecoration obj) => {
            List<GameObject> list = obj.GetAllPossibleExplosionEffect();

            for (int i = 0, j = list.Count; i < j; i++)
            {
                AddOptimizedExplosionCount(list[i], 1);
            }
        });

        _matchThreeBoard.ExecuteActionOnAllTileDecoration((TileDecoration obj) => {
            List<GameObject> list = obj.GetAllPossibleExplosionEffect();

            for (int i = 0, j = list.Count; i < j; i++)
            {
                AddOptimizedExplosionCount(list[i], 1);
            }
        });

        // Pools are created only after all tiles and decorations are counted, so each prefab gets
        // a single pool of its full size.
        foreach (KeyValuePair<GameObject, int> pair in optimizedExplosionCount)
        {
            _dynamicPoolManager.AddNewPool(pair.Key, pair.Value, PoolExpandMethods.ONE_TIME_DOUBLE);
        }
    }

    /// <summary>
    /// A null key is ignored. The first time a key is seen it starts at 0 before num is added, so
    /// three tiles sharing a prefab leave that prefab with a count of 3.
    /// </summary>
    private void AddOptimizedExplosionCount(GameObject key, int num)
    {
        if (key != null) 
        {
            if (!optimizedExplosionCount.ContainsKey(key))
            {
                optimizedExplosionCount.Add(key, 0);
            }

            optimizedExplosionCount[key] += num;
        }
    }
}
