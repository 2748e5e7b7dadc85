// Two tiles whose board positions are exchanged by a swap move or a reshuffle.
using UnityEngine;

public class SwapTilePair
{
    public Tile tile1;
    public Tile tile2;

    public SwapTilePair()
    {
    }

    public SwapTilePair(Tile tile1, Tile tile2)
    {
        this.tile1 = tile1;
        this.tile2 = tile2;
    }

    /// <summary>Both tiles exist and are different, so the pair really moves something.</summary>
    public bool WillBeSwapped()
    {
        return tile1 != null && tile2 != null && tile1 != tile2;
    }

    /// <summary>The pair is still a legal player swap: both tiles alive, interactable and next to each other.</summary>
    public bool IsSwapValid
    {
        get
        {
            if (!WillBeSwapped() || !tile1.IsAlive || !tile2.IsAlive)
            {
                return false;
            }
            if (!tile1.IsInteractable() || !tile2.IsInteractable())
            {
                return false;
            }
            int distance = Mathf.Abs(tile1.column - tile2.column) + Mathf.Abs(tile1.row - tile2.row);
            return distance == 1;
        }
    }

    public bool SwapPosition(bool warp = false)
    {
        if (!WillBeSwapped())
        {
            return false;
        }
        return Tile.SwapTilePosition(tile1, tile2, warp);
    }
}
