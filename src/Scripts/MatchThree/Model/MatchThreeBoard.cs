/*
 * Holds the match-three board as a list of columns, each a list of grid cells indexed by row, so
 * every lookup is this[column][row]. Helpers fetch tiles and decorations at a cell and run a
 * callback over every cell, tile or decoration. Board-wide actions are built on those loops:
 * selectability, pull and despawning all tiles. DestroyTile hands tiles to the injected dynamic
 * pool's DespawnObject.
 */
using System;
using System.Collections.Generic;
using Zenject;

public class MatchThreeBoard : List<List<GridTile>>
{
    [Inject]
    private SolutionCheckerSystem _solutionCheckerSystem;

    [Inject(Id = "DynamicPoolTile")]
    protected DynamicPoolManager _dynamicPoolTileManager;

	public MatchThreeBoard()
	{

	}

    /// <summary>
    /// There is no bounds check; out-of-range coordinates throw from the list indexer.
    /// </summary>
    public Tile GetTileOn(int column, int row)
    {
        return this[column][row].tile;
    }

    /// <summary>
    /// Returns null when the cell holds no tile.
    /// </summary>
    public List<TileDecoration> GetTileDecorationsOn(int column, int row)
    {
        Tile tile = GetTileOn(column, row);
        if (tile != null)
        {
            return tile.tileDecorations;
        }
        return null;
    }

    public List<GridDecoration> GetGridDecorationsOn(int column, int row)
    {
        return this[column][row].gridDecorationList;
    }

    public void ExecuteActionOnGrid(int column, int row, Action<GridTile> action)
    {
        action(this[column][row]);
    }

    public void ExecuteActionOnAllGrid(Action<GridTile> action)
    {
        for (int i = 0, pLen = Count; i < pLen; i++)
        {
            List<GridTile> gridTileList = this[i];
            for (int j = 0, gridLen = gridTileList.Count; j < gridLen; j++)
            {
                action(gridTileList[j]);
            }
        }
    }

    /// <summary>
    /// Cells without a tile are skipped, so the action never receives a tile from an empty cell.
    /// </summary>
    public void ExecuteActionOnAllTile(Action<Tile> action)
    {
        for (int i = 0, pLen = Count; i < pLen; i++)
        {
            List<GridTile> gridTileList = this[i];
            for (int j = 0, gridLen = gridTileList.Count; j < gridLen; j++)
            {
                if (gridTileList[j].HasTile())
                {
                    action(gridTileList[j].tile);
                }
            }
        }
    }

    /// <summary>
    /// Only decorations attached to tiles are visited; grid decorations have their own loop below.
    /// </summary>
    public void ExecuteActionOnAllTileDecoration(Action<TileDecoration> action)
    {
        for (int i = 0, pLen = Count; i < pLen; i++)
        {
            List<GridTile> gridTileList = this[i];
            for (int j = 0, gridLen = gridTileList.Count; j < gridLen; j++)
            {
                if (gridTileList[j].HasTile())
                {
                    for (int k = 0, tdLen = gridTileList[j].tile.tileDecorations.Count; k < tdLen; k++)
                    {
                        action(gridTileList[j].tile.tileDecorations[k]);
                    }
                }
            }
        }
    }

    public void ExecuteActionOnAllGridDecoration(Action<GridDecoration> action)
    {
        for (int i = 0, pLen = Count; i < pLen; i++)
        {
            List<GridTile> gridTileList = this[i];
            for (int j = 0, gridLen = gridTileList.Count; j < gridLen; j++)
            {
                for (int k = 0, gdLen = gridTileList[j].gridDecorationList.Count; k < gdLen; k++)
                {
                    action(gridTileList[j].gridDecorationList[k]);
                }
            }
        }
    }

    /// <summary>
    /// The cell is found from the tile's own column and row, so those must already be updated; warp
    /// chooses AssignTile, otherwise SetTile.
    /// </summary>
    public void RearrangeTileIndexPosition(Tile tile, bool warp = false)
    {
        if (warp)
        {
            this[tile.column][tile.row].AssignTile(tile);
        }
        else
        {
            this[tile.column][tile.row].SetTile(tile);
        }
    }

    /// <summary>
    /// Looks up the DynamicPoolObject component on the tile and passes it to the pool.
    /// </summary>
    public void DestroyTile(Tile tile)
    {
        _dynamicPoolTileManager.DespawnObject(tile.GetComponent<DynamicPoolObject>());
    }

    /// <summary>
    /// Enabling defers to each cell's IsInteractable, so a non-interactable cell keeps its tile
    /// unselectable; disabling forces every tile off. Empty cells are skipped.
    /// </summary>
    public void SetAllTileSelectable(bool selectable)
    {
        this.ExecuteActionOnAllGrid(obj =>
        {
            if (obj.HasTile())
            {
                if (selectable)
                {
                    obj.tile.SetSelectable(obj.IsInteractable());
                }
                else
                {
                    obj.tile.SetSelectable(false);
                }
            }
        });
    }

    public void DespawnAllTiles(Fentaza.Dreamscapes.TileEntityData despawner = null, bool includeEmpty = false)
    {
        this.ExecuteActionOnAllGrid((grid) =>
        {
            OnDespawnedAllGrid(grid, despawner, includeEmpty);
        });
    }

    /// <summary>
    /// An explosive tile without decoration raises the solution checker's explosion flag before it
    /// despawns. Empty cells despawn only when includeEmpty is true.
    /// </summary>
    public void OnDespawnedAllGrid(GridTile grid, Fentaza.Dreamscapes.TileEntityData despawner = null, bool includeEmpty = false)
    {
        if (grid.HasTile())
        {
            if (grid.tile.IsExplosive && !grid.tile.HasDecoration())
            {
                _solutionCheckerSystem.solutionHasExplosion = true;
            }
            grid.tile.Despawn(despawner, true, true, true);
        }
        else
        {
            if (includeEmpty)
            {
                grid.Despawn(true);
            }
        }
    }

    public void SetGridEnablePull(bool enablePull)
    {
        this.ExecuteActionOnAllGrid(obj => obj.SetEnablePull(enablePull, true));
    }
}
