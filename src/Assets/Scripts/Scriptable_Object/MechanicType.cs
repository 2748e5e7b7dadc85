// How the player moves tiles: swap two neighbours, flip tiles into their pair, or select a group.
public enum MechanicType
{
    SWAP,
    FLIP,
    SELECT
}
