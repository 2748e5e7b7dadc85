// Builds the level's match-three board once (grids, tiles, decorations, spawners, special entities), then moves the game to ON_START.
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

/// <summary>
/// Order matters in ExecuteSystem: CreateTiles and MatchingColours read _board[c][r], which
/// CreateGrids fills, and CreateSpecialEntities copies grid positions, so the grids must exist
/// before either runs.
/// </summary>
public class MatchThreeBoardIniatorSystem : BaseSystem
{
    [Inject] private DiContainer _container;
    [Inject] private LevelData _levelData;
    [Inject] private MatchThreeBoard _board;
    [Inject] private BoardPool _boardPool;
    [Inject] private MatchThreeAssets _matchThreeAssets;
    [Inject] private TileSpawnerSystem _tileSpawnerSystem;
    [Inject] private GameController _gameController;
    [Inject] private MatchThreeSpecialEntityInitiator _specialEntityInitiator;

    /// <summary>
    /// Set before building begins, so every later ExecuteSystem call returns at once.
    /// </summary>
    private bool initiated;
    /// <summary>
    /// Parent of every grid and special entity this system instantiates; decorations go under their
    /// grid or tile instead.
    /// </summary>
    private Transform boardRoot;

    protected override void ExecuteSystem()
    {
        if (initiated)
            return;
        initiated = true;

        boardRoot = new GameObject("Board").transform;
        ExplosionRadius.Init();                 // a new level: no explosion running, no rocket target taken
        FlyingBombRocket.InitRocketTarget();
        ColoredBombTile.Init();                 // no countdown bomb has gone off
        TileProducerEntityBehaviour.Init();
        CreateGrids();
        CreateTiles();
        CreateSpecialEntities();
        _specialEntityInitiator.Execute();      // chocolate and bees find theirs on the board

        _gameController.ChangeGameState(GameState.ON_START);
    }

    private void CreateGrids()
    {
        // Earlier columns are cleared, so the board holds exactly Column lists of Row grids,
        // indexed [column][row].
        _board.Clear();
        for (int c = 0; c < _levelData.Column; c++)
        {
            var column = new System.Collections.Generic.List<GridTile>();
            _board.Add(column);
            for (int r = 0; r < _levelData.Row; r++)
            {
                // Every cell gets a grid, even an empty one, so later [c][r] lookups inside the
                // level size always find one.
                column.Add(CreateGrid(_levelData.TilePropertiesArray[c, r], c, r));
            }
        }
    }

    private GridTile CreateGrid(TileProperties tileProperties, int column, int row)
    {
        // A cell without grid data falls back to a new grid entity of gridNone. Otherwise the
        // level's own GridEntityData object is written to, so its col and row follow the cell.
        GridEntityData gridEntityData = tileProperties.GridEntityData ?? new GridEntityData(_matchThreeAssets.gridNone);
        GridData gridData = gridEntityData.GridData ?? _matchThreeAssets.gridNone;
        gridEntityData.col = column;
        gridEntityData.row = row;

        // With no prefab, InstantiateOn makes an empty object named after the cell, for example
        // "Grid 2,5". When the object has no GridTile, one is added through the container.
        GameObject gridObject = InstantiateOnBoard(gridData != null ? gridData.dataPrefab : null, "Grid " + column + "," + row);
        GridTile grid = gridObject.GetComponent<GridTile>() ?? _container.InstantiateComponent<GridTile>(gridObject);
        grid.SetGridEntityData(gridEntityData);
        if (gridData != null)
            grid.SetGridData(gridData);
        grid.SetCoordinate(column, row);

        // Decorations with no data or no prefab, or whose prefab has no GridDecoration, are
        // skipped; the rest are parented to the grid and registered on it.
        for (int i = 0; i < tileProperties.GridDecorationDatas.Count; i++)
        {
            var decorationEntity = tileProperties.GridDecorationDatas[i];
            var decorationData = decorationEntity != null ? decorationEntity.GridDecorationData : null;
            if (decorationData == null || decorationData.dataPrefab == null)
                continue;
            var decoration = InstantiateOn(decorationData.dataPrefab, grid.transform).GetComponent<GridDecoration>();
            if (decoration == null)
                continue;
            decoration.SetGridDecorationEntityData(decorationEntity);
            grid.AddGridDecoration(decoration);
        }

        if (tileProperties.IsSpawner)
            _boardPool.SetSpawnerOnGrid<TileSpawner>(grid);

        return grid;
    }

    private void CreateTiles()
    {
        int tileCount = 0;
        for (int c = 0; c < _levelData.Column; c++)
        {
            for (int r = 0; r < _levelData.Row; r++)
            {
                GridTile grid = _board[c][r];
                // Grids that are none get no tile. Neither do cells whose tile data is missing, is
                // the none tile or has no prefab; only tiles actually spawned are counted.
                if (grid.IsNone())
                    continue;

                TileProperties tileProperties = _levelData.TilePropertiesArray[c, r];
                // Random cells draw from the level's tile set and pass the colours that
                // MatchingColours collects for this cell.
                TileData tileData = tileProperties.IsRandom ? _levelData.GetRandomTileData(true, MatchingColours(c, r)) : tileProperties.TileData;
                if (tileData == null || tileData == _matchThreeAssets.noneTileData || tileData.dataPrefab == null)
                    continue;

                // With warp true, SpawnTileOn sets the grid's targetTile at once, and
                // MatchingColours reads targetTile for cells that are already filled.
                Tile tile = _tileSpawnerSystem.SpawnTileOn(c, r, tileData, true);
                if (!tileProperties.IsRandom && tileProperties.TileEntityData != null)
                {
                    // the level's own values of the piece (countDown, Hp, fillType, limitAdd, tileColor, size)
                    tileProperties.TileEntityData.col = c;
                    tileProperties.TileEntityData.row = r;
                    tile.SetTileEntityData(tileProperties.TileEntityData);
                }
                tileCount++;

                for (int i = 0; i < tileProperties.TileDecorationDatas.Count; i++)
                {
                    var decorationEntity = tileProperties.TileDecorationDatas[i];
                    var decorationData = decorationEntity != null ? decorationEntity.TileDecorationData : null;
                    if (decorationData == null || decorationData.dataPrefab == null)
                        continue;
                    var decoration = InstantiateOn(decorationData.dataPrefab, tile.transform).GetComponent<TileDecoration>();
                    if (decoration != null)
                        tile.AddDecoration(decoration, decorationEntity);
                }
            }
        }
        // Only the tiles placed in this pass are counted; decorations and special entities are not
        // included.
        _boardPool.expectedTileCount = tileCount;
    }

    // The colours that would complete a line of three with two tiles of its column or row (those placed before (c, r),
    // and the level's fixed pieces after it, in their colour), or a square with the three before it: a new board starts
    // without matches.
    private System.Collections.Generic.List<TileData> MatchingColours(int c, int r)
    {
        var excluded = new System.Collections.Generic.List<TileData>();
        // Colour at a cell: null off the board; the spawned tile's data where a tile already
        // stands; otherwise the fixed piece's tileColor if it is a coloured entity, or else its
        // TileData. Random or absent pieces give null, so random cells not yet filled never count.
        TileData Data(int col, int row)
        {
            if (col < 0 || row < 0 || col >= _levelData.Column || row >= _levelData.Row) return null;
            if (_board[col][row].targetTile != null) return _board[col][row].targetTile.tileData;
            TileProperties fixedPiece = _levelData.TilePropertiesArray[col, row];
            if (fixedPiece == null || fixedPiece.IsRandom) return null;
            var colored = fixedPiece.TileEntityData as ColoredTileEntityData;
            return colored != null && colored.tileColor != null ? colored.tileColor : fixedPiece.TileData;
        }
        // Checks the column (dc, dr = 0, 1) and the row (1, 0) with three offset pairs: two cells
        // before, one on each side, two after. Example: in the row at (3, 4), the pair (-1, 1)
        // compares (2, 4) with (4, 4), and if both are red, red is excluded.
        foreach (var (dc, dr) in new[] { (0, 1), (1, 0) })
            foreach (var (a, b) in new[] { (-2, -1), (-1, 1), (1, 2) })
                if (Data(c + a * dc, r + a * dr) != null && Data(c + a * dc, r + a * dr) == Data(c + b * dc, r + b * dr))
                    excluded.Add(Data(c + a * dc, r + a * dr));
        if (Data(c - 1, r) != null && Data(c - 1, r) == Data(c, r - 1) && Data(c - 1, r) == Data(c - 1, r - 1)) excluded.Add(Data(c - 1, r));   // nor a square
        // The list may repeat a colour when several lines match it, and it is empty when no pair
        // matches.
        return excluded;
    }

    /// <summary>
    /// Entries lacking data or a prefab, or whose prefab has no EntityBehaviour, are skipped. Each
    /// remaining col and row must lie inside the level size, because _board is indexed directly.
    /// Entities implementing ISpecialEndTurn are registered a second time for end-of-turn handling.
    /// </summary>
    private void CreateSpecialEntities()
    {
        if (_levelData.specialEntities == null)
            return;
        for (int i = 0; i < _levelData.specialEntities.Count; i++)
        {
            var entityData = _levelData.specialEntities[i];
            if (entityData == null || entityData.entityData == null || entityData.entityData.dataPrefab == null)
                continue;
            var entity = InstantiateOnBoard(entityData.entityData.dataPrefab, entityData.entityData.name).GetComponent<EntityBehaviour>();
            if (entity == null)
                continue;
            entity.transform.position = _board[entityData.col][entityData.row].transform.position;   // over its grid
            entity.SetEntityData(entityData);
            _boardPool.specialTiles.Add(entity);
            if (entity is ISpecialEndTurn)
                _boardPool.AddSpecialEndTurn((ISpecialEndTurn)entity);
        }
    }

    private GameObject InstantiateOnBoard(GameObject prefab, string name)
    {
        return InstantiateOn(prefab, boardRoot, name);
    }

    private GameObject InstantiateOn(GameObject prefab, Transform parent, string name = null)
    {
        // A null prefab yields an empty object called name, or "Entity" when no name is given.
        // Prefabs are instantiated through the container so their components are injected.
        GameObject instance = prefab != null ? _container.InstantiatePrefab(prefab) : new GameObject(name ?? "Entity");
        if (name != null) instance.name = name;
        // With worldPositionStays false, the prefab's local position is kept relative to the new
        // parent.
        instance.transform.SetParent(parent, false);
        return instance;
    }
}
