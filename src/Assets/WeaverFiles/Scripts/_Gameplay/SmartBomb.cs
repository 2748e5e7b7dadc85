/*
 * Describes one special tile to be made from a match: its explosive type, the matched tiles, and
 * the tile and grid where it will appear. When built from a solution, the chosen tile is the first
 * matched tile that is also among the picked tiles, if there is one. Otherwise it is the first
 * tile without a decoration, or the first tile when every tile has one. SmartBombList collects
 * these bombs and answers whether a tile is already in some bomb's solution or is some bomb's
 * chosen tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmartBomb
{
    public ExplosiveType explosiveType;
    public List<Tile> solution;
    public GridTile chosenGrid;
    public Tile chosenTile;
    /// <summary>
    /// Copied from the chosen tile's tileData when the tile is set, so it keeps that value even if
    /// the tile is later given a different tileData.
    /// </summary>
    public TileData tileColor;
    public MatchDirection matchDirection;

    /// <summary>
    /// Set to true only in SetSolution, when a solution tile is found among pickedTiles; nothing
    /// here resets it.
    /// </summary>
    public bool fromSwap;

    public SmartBomb()
    {
        explosiveType = ExplosiveType.NONE;
        solution = new Solution();
        chosenGrid = null;
        chosenTile = null;
    }

    /// <summary>
    /// When pickedTiles is given, it steers which solution tile becomes the chosen tile; see
    /// SetSolution.
    /// </summary>
    public SmartBomb(ExplosiveType explosiveType, List<Tile> solution, List<Tile> pickedTiles = null)
    {
        this.explosiveType = explosiveType;
        SetSolution(solution, pickedTiles);
    }

    /// <summary>
    /// A null tile clears both the chosen tile and the chosen grid but leaves tileColor unchanged.
    /// </summary>
    public void SetChosenTile(Tile t)
    {
        if (t != null)
        {
            chosenTile = t;
            tileColor = t.tileData;

            if (chosenTile.grid != null)
            {
                chosenGrid = chosenTile.grid;
            }
            else
            {
                chosenGrid = null;
            }
        }
        else
        {
            chosenTile = null;
            chosenGrid = null;
        }
    }

    /// <summary>
    /// Keeps the same list reference rather than a copy. Example: for solution [A, B, C] with
    /// pickedTiles [C], C is chosen and fromSwap is set. With no picked tile in the solution and A
    /// decorated, B is chosen. If all three are decorated, index stays 0 and A is chosen. An empty
    /// solution clears the choice.
    /// </summary>
    private void SetSolution(List<Tile> sol, List<Tile> pickedTiles = null)
    {
        solution = sol;
        int solutionCount = sol.Count;
        if (solutionCount > 0)
        {
            if (pickedTiles != null && pickedTiles.Count > 0)
            {
                // Find returns the first solution tile, in solution order, that also appears in
                // pickedTiles.
                Tile t = solution.Find(x => pickedTiles.Contains(x));

                if (t != null)
                {
                    fromSwap = true;
                    SetChosenTile(t);
                }
                else
                {
                    int index = 0;
                    for (int i = 0; i < solutionCount; i++)
                    {
                        if (!sol[i].HasDecoration())
                        {
                            index = i;
                            break;
                        }
                    }
                    SetChosenTile(sol[index]);
                }
            }
            else
            {
                int index = 0;
                for (int i = 0; i < solutionCount; i++)
                {
                    if (!sol[i].HasDecoration())
                    {
                        index = i;
                        break;
                    }
                }
                SetChosenTile(sol[index]);
            }
        }
        else
        {
            SetChosenTile(null);
        }
    }

    /// <summary>
    /// True if any tile in the solution is itself explosive; false for a null or empty solution.
    /// </summary>
    public bool HasExplosion()
    {
        if (solution != null)
        {
            for (int i = solution.Count, j = 0; j < i; j++)
            {
                if (solution[j].IsExplosive)
                {
                    return true;
                }
            }
        }
        return false;
    }
}

public class SmartBombList : List<SmartBomb>
{
    public SmartBombList() : base()
    {
    }

    public bool ContainTile(Tile tile)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].solution.Contains(tile))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses ==, so only the identical tile instance matches.
    /// </summary>
    public bool ContainChosenTile(Tile tile)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].chosenTile == tile)
            {
                return true;
            }
        }

        return false;
    }
}
