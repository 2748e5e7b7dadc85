/*
 * Groups matched tiles into connected solutions. SolutionList.AddTile puts a tile into the first
 * solution that can take it, or else starts a new one-tile solution. Solution keeps its tiles
 * unique and decides whether a tile can join through ValidForCombine, which relies on the tile's
 * own match check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Solution : List<Tile>
{
    public Solution() : base()
    {
    }

    public void TryToAddTile(Tile tile)
    {
        if (!this.Contains(tile))
            this.Add(tile);
    }

    /// <summary>
    /// A tile can join when its match check returns a group and either some member is the same kind
    /// and adjacent to the tile, or that group shares any tile with this solution. With no match
    /// group, or with an empty solution, it returns false.
    /// </summary>
    public bool ValidForCombine(Tile tile)
    {
        int count = this.Count;
        bool b = true;

        var molecule = tile.CheckMatch(false);
        if (molecule != null)
        {
            // Adds the tile to its own match group so that the intersection test also counts the
            // tile itself.
            molecule.Add(tile);
            for (int i = 0; i < count; i++)
            {
                b = this[i].IsTileSame(tile) && this[i].IsAdjacentWith(tile);
                b = b || Intersect(molecule);
                if (b)
                    return true;
            }
        }
        return false;
    }

    public void Combine(Solution other)
    {
        if (other != null)
        {
            int count = other.Count;
            for (int i = 0; i < count; i++)
            {
                TryToAddTile(other[i]);
            }
        }
    }
    public bool Intersect(Solution other)
    {
        int thisCount = this.Count;
        int otherCount = other.Count;

        for (int i = 0; i < thisCount; i++)
        {
            for (int j = 0; j < otherCount; j++)
            {
                if (this[i].Equals(other[j]))
                    return true;
            }
        }

        return false;
    }
}

public class SolutionList : List<Solution>
{
    public SolutionList() : base()
    {

    }

    /// <summary>
    /// Stops at the first solution that either already holds the tile (nothing to do) or can take
    /// it. If the loop runs to the end, j equals count and the tile starts its own solution. For
    /// example, when neither of two existing solutions can take the tile, a third solution [tile]
    /// is appended.
    /// </summary>
    public void AddTile(Tile tile)
    {
        int count = this.Count;
        int j = 0;
        for (j = 0; j < count; j++)
        {
            if (this[j].Contains(tile))
            {
                return;
            }

            if (this[j].ValidForCombine(tile))
            {
                this[j].TryToAddTile(tile);
                break;
            }
        }

        if (j >= count) //tile must be alone in this.sol each element
        {
            var s = new Solution();
            s.Add(tile);
            this.Add(s);
        }
    }

    public bool ContainsTile(Tile tile)
    {
        for (int i = this.Count, j = 0; j < i; j++)
        {
            if (this[j].Contains(tile))
            {
                return true;
            }
        }

        return false;
    }
}
