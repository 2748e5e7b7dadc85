/*
 * Fills an emptied grid cell with a new tile. RespawnTileForGrid builds a list of tile types to
 * avoid from three sources: the previous spawn, the board pool's per-type limits and goal
 * progress. It asks the level data for a random type outside that list and takes a reused tile of
 * that type from the spawner system. It then counts the tile on the board, places it above this
 * spawner and hands it to the grid. The previous spawn's type is kept between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

public class TileSpawner : UnityEngine.MonoBehaviour, ITileSpawner {
    [Inject] private MatchThreeAssets _matchThreeAsset;
    [Inject] private MatchThreeSetting _matchThreeSetting;
    [Inject] private LevelData _levelData;
    [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject] private BoardPool _boardPool;

    [Inject] private TileSpawnerSystem _tileSpawnerSystem;

    /// <summary>
    /// The type of the previous spawn, passed as an exception on the next call; null until the
    /// first spawn.
    /// </summary>
    private TileData lastSpawnedTileData;
    public GridTile TopGrid {
        get {
            return null;
        }
    }

    /// <summary>
    /// Always returns true once it completes.
    /// </summary>
    public bool RespawnTileForGrid (GridTile grid) {
        //Create Exceptions
        List<TileData> exceptions = new List<TileData> ();
        if (lastSpawnedTileData != null)
            exceptions.Add (lastSpawnedTileData);

        List<RandomTileData> randomTilesData = _levelData.GetAllTileDataLimit ();
        for (int i = 0, rtdCount = randomTilesData.Count; i < rtdCount; i++) {
            if (_boardPool.TileOnBoardAlreadyMax (randomTilesData[i].TileData)) {
                if (!exceptions.Contains (randomTilesData[i].TileData))
                    exceptions.Add (randomTilesData[i].TileData);
            }
        }

        Goal goal;
        int goalCount;
        for (int i = 0, gpCount = bookKeepingMatchThreeData.goalProgresses.Count; i < gpCount; i++) {
            goal = bookKeepingMatchThreeData.goalProgresses[i].goal;
            if (goal.dataTarget is TileData) {
                TileData td = (TileData)goal.dataTarget;
                if (_boardPool.onBoardTileCount.ContainsKey (td)) {
                    goalCount = _boardPool.onBoardTileCount[td];
                    // Example: a goal with target 10 and progress 6 still needs 4; if 4 or more
                    // tiles of that type are already on the board, the type joins the exceptions.
                    if (goalCount >= (goal.target - bookKeepingMatchThreeData.goalProgresses[i].progress)) {
                        exceptions.Add (td);
                    }
                }
            }
        }
        TileData ltd = _levelData.GetRandomTileData (false, exceptions, bookKeepingMatchThreeData.Win, true);

        Tile tile = _tileSpawnerSystem.ReusingTileForTileData (ltd);
        lastSpawnedTileData = tile.tileData;

        // Adds one to the board pool's count for this tile's type before the tile is placed.
        _boardPool.AddTileOnBoardCount ((TileData)tile.entityBehaviourData.entityData, 1);
        tile.transform.position = transform.position;
        // Mathf.Abs keeps the tile above the spawner whatever the sign of spawnGap.
        tile.transform.position += Vector3.up * Mathf.Abs (_matchThreeSetting.spawnGap);
        tile.SetCoordinate (grid.column, grid.row, false, true);
        tile.pullLocked = true;
        grid.SetTile (tile);
        return true;
    }
}
