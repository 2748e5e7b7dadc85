using System.Collections.Generic;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using Zenject;

/// <summary>Creates tiles from their TileData through the tile pool and puts them on the board.</summary>
public class TileSpawnerSystem
{
    [Inject] private DiContainer _container;
    [Inject(Id = "DynamicPoolTile")] private DynamicPoolManager _dynamicPoolTileManager;
    [Inject] private MatchThreeAssets _matchThreeAssets;
    [Inject] private MatchThreeBoard _board;
    [Inject] private BoardPool _boardPool;
    [Inject] private TileSpawnedSignal _tileSpawnedSignal;
    [Inject] private ExplosiveTileSpawnedSignal _explosiveTileSpawnedSignal;

    private readonly HashSet<Tile> injectedTiles = new HashSet<Tile>();

    /// <summary>Takes a tile for the data from the pool (or a new one) and initialises it; it is not placed on the board yet.</summary>
    public Tile ReusingTileForTileData(TileData tileData)
    {
        GameObject tileObject = _dynamicPoolTileManager.SpawnObject(tileData.dataPrefab, Vector3.zero);
        Tile tile = tileObject.GetComponent<Tile>();
        if (injectedTiles.Add(tile))
        {
            _container.InjectGameObject(tileObject);
        }
        tile.Init(tileData);
        _tileSpawnedSignal.Fire(tile);
        return tile;
    }

    /// <summary>Replaces whatever tile is on (column, row) with a new tile of the given data.</summary>
    public Tile SpawnTileOn(int column, int row, TileData tileData, bool warp)
    {
        GridTile grid = _board[column][row];
        Tile oldTile = grid.tile;
        if (oldTile != null && oldTile.IsAlive)
        {
            oldTile.IsAlive = false;
            oldTile.RealDisappear(false, false);
        }

        Tile tile = ReusingTileForTileData(tileData);
        _boardPool.AddTileOnBoardCount(tileData, 1);
        tile.transform.SetParent(grid.transform);
        tile.SetCoordinate(column, row, warp, true);
        if (!warp)
        {
            grid.SetTile(tile);
        }
        else
        {
            grid.targetTile = tile;   // a warped tile is on its grid at once: the grid does not pull another
            tile.SetIsOnTile(true);
        }
        return tile;
    }

    /// <summary>Spawns the explosive a match produced on its chosen grid, coloured like the match.</summary>
    public ExplosiveTile SpawnExplosiveTileOn(SmartBomb smartBomb)
    {
        ExplosiveData explosiveData = _matchThreeAssets.GetExplosiveData(smartBomb.explosiveType);
        GridTile grid = smartBomb.chosenGrid;
        var explosiveTile = (ExplosiveTile) SpawnTileOn(grid.column, grid.row, explosiveData, true);
        explosiveTile.SetColorTile(smartBomb.tileColor);

        var stripe = explosiveTile as StripeExplosiveTile;
        if (stripe != null)
        {
            stripe.SetDirection(smartBomb);
        }

        explosiveTile.EvaluateBombSource(smartBomb);
        _explosiveTileSpawnedSignal.Fire(explosiveTile);
        return explosiveTile;
    }
}
