/*
 * Keeps per-level bookkeeping for a match-three board: which asset types appear anywhere in the
 * level, how many of each limited tile type are on the board and have ever been added, the
 * registered special tiles, and their end-of-turn hooks. CheckGlobalEntityType fills the type list
 * from the injected LevelData, so BoardHasEntityType only answers true after it has run. The query
 * helpers scan the injected MatchThreeBoard row by row. They pick a random matchable tile type,
 * collect tiles of one type, or choose a target grid for an explosive. Every counter adjusted here
 * is clamped at zero rather than going negative.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Zenject;
using DG.Tweening;
using Fentaza.Dreamscapes;
using Core;

public class BoardPool
{
    [Inject] private DiContainer container;
    [Inject] private LevelData _newLevelData;
    [Inject] private MatchThreeBoard grids;
    [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    /// <summary>
    /// Registered special entities. ExecuteActionOnAllSpecials iterates them, and GetImportantGrid
    /// adds those implementing IImportantGrid as extra target sources.
    /// </summary>
    public List<EntityBehaviour> specialTiles = new List<EntityBehaviour>();
    /// <summary>
    /// Keyed by endTurnOrder, so enumerating the SortedDictionary visits hooks in ascending order.
    /// A bucket is removed once it empties.
    /// </summary>
    public SortedDictionary<int, List<ISpecialEndTurn>> specialEndTurns = new SortedDictionary<int, List<ISpecialEndTurn>>();
    /// <summary>
    /// Distinct asset types seen in the level, filled only by CheckGlobalEntityType.
    /// </summary>
    private List<AbstractAssetData> globalEntityTypeList = new List<AbstractAssetData>();

    /// <summary>
    /// Only holds tile types whose level limit is not -1; see AddTileOnBoardCount.
    /// </summary>
    public Dictionary<TileData, int> onBoardTileCount { get; private set; }
    public Dictionary<TileData, int> lifeTimeTileCount { get; private set; }
    [HideInInspector]
    public int OnTiledTile = 0;
    [HideInInspector]
    public int expectedTileCount;

    public BoardPool()
    {
        onBoardTileCount = new Dictionary<TileData, int>();
        lifeTimeTileCount = new Dictionary<TileData, int>();
    }

    /// <summary>
    /// Clears only the two tile counters; specialTiles, specialEndTurns and the type list keep
    /// their contents.
    /// </summary>
    public void ResetTileCount()
    {
        onBoardTileCount.Clear();
        lifeTimeTileCount.Clear();
    }

    public void RemoveSpecialTile(EntityBehaviour eb)
    {
        if (specialTiles.Contains(eb))
        {
            specialTiles.Remove(eb);
        }
    }

    /// <summary>
    /// Visits every cell of TilePropertiesArray, indexed [column, row]. In each cell it registers
    /// the grid type, its grid decorations, the tile type and its tile decorations, then the
    /// level's special entities. A null entry is stored at most once, and BoardHasEntityType
    /// rejects a null query anyway.
    /// </summary>
    public void CheckGlobalEntityType()
    {
        int maxC = _newLevelData.Column;
        int maxR = _newLevelData.Row;
        var tpa = _newLevelData.TilePropertiesArray;
        TileProperties tp;
        int maxDecoCount = 0;

        for (int c = 0; c < maxC; c++)
        {
            for (int r = 0; r < maxR; r++)
            {
                tp = tpa[c, r];
                AddGlobalEntityType(tp.GridData);

                // Reused for the grid decoration count and then for the tile decoration count of
                // the same cell.
                maxDecoCount = tp.GridDecorationDatas.Count;
                for (int d = 0; d < maxDecoCount; d++)
                {
                    AddGlobalEntityType(tp.GridDecorationDatas[d].GridDecorationData);
                }

                AddGlobalEntityType(tp.TileData);

                maxDecoCount = tp.TileDecorationDatas.Count;
                for (int d = 0; d < maxDecoCount; d++)
                {
                    AddGlobalEntityType(tp.TileDecorationDatas[d].TileDecorationData);
                }
            }
        }

        // i holds the entity count and j is the index.
        for (int i = _newLevelData.specialEntities.Count, j = 0; j < i; j++)
        {
            AddGlobalEntityType(_newLevelData.specialEntities[j].entityData);
        }
    }

    private void AddGlobalEntityType(AbstractAssetData entityType)
    {
        if (globalEntityTypeList == null)
            globalEntityTypeList = new List<AbstractAssetData>();

        // The Contains check keeps the list distinct. It is a linear search, so each add costs
        // more as more types are seen.
        if (!globalEntityTypeList.Contains(entityType))
            globalEntityTypeList.Add(entityType);
    }

    public bool BoardHasEntityType(AbstractAssetData entityType)
    {
        return globalEntityTypeList != null && entityType != null && globalEntityTypeList.Contains(entityType);
    }

    /// <summary>
    /// Example: OnTiledTile 2 with addition -5 gives -3, which is clamped to 0.
    /// </summary>
    public void AddOnTiled(int addition)
    {
        OnTiledTile += addition;
        if (OnTiledTile < 0) OnTiledTile = 0;
    }

    /// <summary>
    /// Picks uniformly among the distinct matchable tile types currently on the board, not weighted
    /// by how many tiles of each type there are. With no matchable tile on the board, it draws from
    /// the level's tile list until it gets a matchable type.
    /// </summary>
    public TileData GetRandomMatchable()
    {
        List<TileData> tileDatas = new List<TileData>();
        int maxRow = grids.Count;
        int maxColumn;

        List<GridTile> row;

        for (int i = 0; i < maxRow; i++)
        {
            row = grids[i];
            maxColumn = row.Count;
            for (int j = 0; j < maxColumn; j++)
            {
                if (row[j].HasTile() && row[j].tile.IsMatchable() && !tileDatas.Contains(row[j].tile.tileData))
                    tileDatas.Add(row[j].tile.tileData);
            }
        }

        if (tileDatas.Count > 0)
            return tileDatas[UnityEngine.Random.Range(0, tileDatas.Count)];

        TileData tmpTileData = null;
        do
        {
            tmpTileData = this._newLevelData.GetRandomTileData(true);

        } while (!tmpTileData.matchable);

        return tmpTileData;
    }

    /// <summary>
    /// Only types with a limit are counted. A positive addition raises both counters, and a
    /// negative one lowers only the on-board count. Example: on-board 1 with addition -2 gives -1,
    /// clamped to 0, and the lifetime count is unchanged.
    /// </summary>
    public void AddTileOnBoardCount(TileData td, int addition)
    {
        if (_newLevelData.GetTileDataLimit(td) != -1)
        {
            if (!onBoardTileCount.ContainsKey(td))
                onBoardTileCount.Add(td, 0);

            if (!lifeTimeTileCount.ContainsKey(td))
                lifeTimeTileCount.Add(td, 0);

            if (addition > 0)
                lifeTimeTileCount[td] += addition;
            onBoardTileCount[td] += addition;

            if (onBoardTileCount[td] < 0)
                onBoardTileCount[td] = 0;
        }
    }

    /// <summary>
    /// Unlike AddTileOnBoardCount, this counts every type whatever its limit, and clamps at zero.
    /// </summary>
    public void AddLifeTimeTileCount(TileData td, int addition)
    {
        if (!lifeTimeTileCount.ContainsKey(td))
            lifeTimeTileCount.Add(td, 0);

        lifeTimeTileCount[td] += addition;
        if (lifeTimeTileCount[td] < 0)
            lifeTimeTileCount[td] = 0;
    }

    public void SetSpawnerOnGrid<T>(GridTile grid) where T : Component, ITileSpawner
    {
        // Zenject adds a new T component to the grid's GameObject and injects it before the grid
        // takes it as its spawner.
        T tileSpawner = container.InstantiateComponent<T>(grid.gameObject);
        grid.SetTileSpawner(tileSpawner);
    }

    public void SetSpawnerOnGrid(GridTile gridTile, ITileSpawner tileSpawner)
    {
        gridTile.SetTileSpawner(tileSpawner);
    }

    public void SetReceiverOnGrid(GridTile gridTile, ITileReceiver tileReceiver)
    {
        gridTile.SetTileReceiver(tileReceiver);
    }

    /// <summary>
    /// False for unlimited types and for types never counted. Example: limit 3 with 3 on the board
    /// returns true.
    /// </summary>
    public bool TileOnBoardAlreadyMax(TileData td)
    {
        if (_newLevelData.GetTileDataLimit(td) != -1)
        {
            if (!onBoardTileCount.ContainsKey(td))
                return false;
            return onBoardTileCount[td] >= _newLevelData.GetTileDataLimit(td);
        }
        return false;
    }

    /// <summary>
    /// Only matchable tiles whose tileData equals td are returned. With excludeDecoration set,
    /// decorated tiles are skipped as well.
    /// </summary>
    public List<Tile> GetAllTileWithTileData(TileData td, bool excludeDecoration = false)
    {
        var tl = new List<Tile>();
        int maxRow = grids.Count;
        int maxColumn;
        List<GridTile> row;

        for (int i = 0; i < maxRow; i++)
        {
            row = grids[i];
            maxColumn = row.Count;

            for (int j = 0; j < maxColumn; j++)
            {
                if (row[j].HasTile() && row[j].tile.IsMatchable() && row[j].tile.tileData.Equals(td))
                {
                    if(excludeDecoration && row[j].tile.HasDecoration())
                        continue;

                    tl.Add(row[j].tile);
                }
            }
        }

        return tl;
    }

    /// <summary>
    /// Gathers behaviours that may point at a goal: tiles, their grid tiles, and IImportantGrid
    /// specials. While goals remain uncompleted, the target grid of each behaviour belonging to one
    /// of them is a candidate, unless it is excluded. A random candidate is returned. Failing that,
    /// a random destroyable, movable, undecorated grid is returned, and null if none exists. With
    /// sendExplosive set, decorated tiles are skipped and fallback grids must also be matchable.
    /// </summary>
    public GridTile GetImportantGrid(bool sendExplosive, List<GridTile> excludedGrid = null)
    {
        var importantGrids = new List<GridTile>();
        var explodableGrids = new List<GridTile>();
        var uncompletedGoals = bookKeepingMatchThreeData.GetAllUncompletedGoals();
        var entityBurning = new List<EntityBehaviour>();
        int maxGridX = grids.Count, maxGridY;
        GridTile tmpGridTile;
        bool isGridValid;

        // collect various valid Entity
        for (int x = 0; x < maxGridX; x++)
        {
            maxGridY = grids[x].Count;

            var thisGridList = grids[x];

            for (int y = 0; y < maxGridY; y++)
            {
                tmpGridTile = thisGridList[y];

                if (tmpGridTile.HasTile())
                {
                    // collect Entity that burnable
                    if (tmpGridTile.tile.IsDestroyable())
                    {
                        if (!ReferenceEquals(tmpGridTile.tile, null))
                        {
                            if (sendExplosive)
                            {
                                if (!tmpGridTile.tile.HasDecoration())
                                {
                                    entityBurning.Add(tmpGridTile.tile);
                                }
                            }
                            else if(tmpGridTile.tile.HasDecoration())
                            {
                                // Without an explosive, a decorated tile only counts when it is
                                // not hidden.
                                if (!tmpGridTile.tile.IsTileHidden())
                                {
                                    entityBurning.Add(tmpGridTile.tile);
                                }
                            }
                            else
                            {
                                entityBurning.Add(tmpGridTile.tile);
                            }
                        }
                    }
                    else if (tmpGridTile.tile.tileData.immortal)
                    {
                        entityBurning.Add(tmpGridTile.tile);
                    }

                    // The grid tile itself is also gathered; when an explosive is being sent, only
                    // if its tile is undecorated.
                    isGridValid = true;
                    if (sendExplosive)
                    {
                        isGridValid &= !tmpGridTile.tile.HasDecoration();
                    }

                    if (isGridValid && !ReferenceEquals(tmpGridTile, null))
                        entityBurning.Add(tmpGridTile);
                }

                // candidate to be explodable
                if (!tmpGridTile.IsNone() && tmpGridTile.IsMoveAble(false, true) && tmpGridTile.HasTile() && tmpGridTile.tile.IsDestroyable() && !tmpGridTile.tile.HasDecoration())
                {
                    // Fallback targets. With an explosive they must additionally be matchable.
                    if (sendExplosive)
                    {
                        if (tmpGridTile.tile.IsMatchable())
                        {
                            explodableGrids.Add(tmpGridTile);
                        }
                    }
                    else
                    {
                        explodableGrids.Add(tmpGridTile);
                    }
                }
            }
        }

        // collect special tiles that has importantGrid interface
        int maxStart = specialTiles.Count;
        for (int i = 0; i < maxStart; i++)
        {
            if (specialTiles[i] is IImportantGrid)
            {
                entityBurning.Add(specialTiles[i]);
            }
        }

        // Main process
        int maxEntity = entityBurning.Count;
        IImportantGrid entity;
        GridTile importantGrid;
        for (int i = 0; i < maxEntity; i++)
        {
            // Each gathered behaviour is resolved to its IImportantGrid component before being
            // asked for a target.
            entity = entityBurning[i].GetComponent<IImportantGrid>();
            // With no uncompleted goals, no important grid is collected, and the choice falls
            // through to the explodable list.
            if (uncompletedGoals.Count > 0)
            {
                importantGrid = entity.GetImportantTargetGrid(excludedGrid);
                if (entity.IsInGoal(uncompletedGoals) && importantGrid != null)
                {
                    // The entity receives excludedGrid, and its answer is still checked against
                    // the list here.
                    if (excludedGrid != null && excludedGrid.Contains(importantGrid))
                    {
                        continue;
                    }

                    importantGrids.Add(importantGrid);
                }
            }
        }

        GridTile gridCandidate = null;

        // Goal targets take precedence over any explodable grid.
        if (importantGrids.Count > 0)
        {
            gridCandidate = importantGrids[UnityEngine.Random.Range(0, importantGrids.Count)];
            return gridCandidate;
        }

        if (explodableGrids.Count > 0)
        {
            gridCandidate = explodableGrids[UnityEngine.Random.Range(0, explodableGrids.Count)];
            return gridCandidate;
        }

        Debug.Log("Important Grid None");
        return null;
    }

    public bool BoardHasExplosive()
    {
        bool hasExplosive = false;
        // Visits every tile without stopping early; the flag only ever turns true.
        grids.ExecuteActionOnAllTile((tile) => 
        {
            if (tile.IsExplosive)
            {
                hasExplosive = true;
            }
        });

        return hasExplosive;
    }

    public List<Tile> GetAllAnimatableTile()
    {
        var animatableTile = new List<Tile>();
        grids.ExecuteActionOnAllTile((Tile obj) => 
        {
            // Tiles must be non-null, undecorated and entity-matchable.
            if(obj != null && !obj.HasDecoration() && obj.IsEntityMatchable())
                animatableTile.Add(obj);
        });
        return animatableTile;
    }

    /// <summary>
    /// Creates the order bucket on demand; registering the same hook twice has no effect.
    /// </summary>
    public void AddSpecialEndTurn(ISpecialEndTurn endturn)
    {
        if (!specialEndTurns.ContainsKey(endturn.endTurnOrder))
            specialEndTurns.Add(endturn.endTurnOrder, new List<ISpecialEndTurn>());

        if (!specialEndTurns[endturn.endTurnOrder].Contains(endturn))
            specialEndTurns[endturn.endTurnOrder].Add(endturn);
    }

    /// <summary>
    /// The bucket is looked up by the hook's current endTurnOrder, so a hook whose order changed
    /// after AddSpecialEndTurn is not found.
    /// </summary>
    public void RemoveSpecialEndTurn(ISpecialEndTurn endturn)
    {
        if (specialEndTurns.ContainsKey(endturn.endTurnOrder))
        {
            if (specialEndTurns[endturn.endTurnOrder].Contains(endturn))
            {
                specialEndTurns[endturn.endTurnOrder].Remove(endturn);
                if (specialEndTurns[endturn.endTurnOrder].Count <= 0)
                    specialEndTurns.Remove(endturn.endTurnOrder);
            }
        }
    }

    public void ExecuteActionOnAllSpecials(Action<EntityBehaviour> action)
    {
        // The count is read once, so the action must not remove items from specialTiles while this
        // runs.
        for (int i = 0, maxStart = specialTiles.Count; i < maxStart; i++)
        {
            if (specialTiles[i] != null)
            {
                action(specialTiles[i]);
            }
        }
    }
}
