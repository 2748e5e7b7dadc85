// Where a neighbouring tile is, seen from a tile (SELF is the tile itself).
public enum NeighbourDirection
{
    SELF,
    TOP,
    RIGHT,
    BOTTOM,
    LEFT
}
