/*
 * Maps a tile type to its paired type in both directions; GetFlipPair returns null when the given
 * type belongs to neither side.
 */
using System;

[Serializable]
public class FlipPair
{
    public TileData tileDataOrigin;
    public TileData tileDataFlip;

    public TileData GetFlipPair(TileData tileData)
    {
        if (tileData.Equals(tileDataOrigin))
        {
            return tileDataFlip;
        }
        else if (tileData.Equals(tileDataFlip))
        {
            return tileDataOrigin;
        }

        return null;
    }
}
