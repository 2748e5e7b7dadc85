// A set of tile swaps planned together (reshuffle candidates); pairs with a null partner only mark a tile.
using System.Collections.Generic;

public class SwapTilePairList : List<SwapTilePair>
{
    public void AddPair(Tile tile1, Tile tile2)
    {
        Add(new SwapTilePair(tile1, tile2));
    }

    /// <summary>Number of tiles that leave their grid when the swaps are executed.</summary>
    public int TileCount()
    {
        int count = 0;
        for (int i = 0; i < Count; i++)
        {
            if (this[i].WillBeSwapped())
            {
                count += 2;
            }
        }
        return count;
    }

    public bool ContainTile(Tile tile)
    {
        for (int i = 0; i < Count; i++)
        {
            if (Shares(tile, this[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>True when a tile of this list also takes part in the other list.</summary>
    public bool Intersect(SwapTilePairList other)
    {
        if (other == null)
        {
            return false;
        }
        for (int i = 0; i < Count; i++)
        {
            for (int j = 0; j < other.Count; j++)
            {
                if (Shares(this[i].tile1, other[j]) || Shares(this[i].tile2, other[j]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private static bool Shares(Tile tile, SwapTilePair pair)
    {
        return tile != null && (tile == pair.tile1 || tile == pair.tile2);
    }

    public void ExecuteSwaps(bool warp = false)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].SwapPosition(warp);
        }
    }
}
