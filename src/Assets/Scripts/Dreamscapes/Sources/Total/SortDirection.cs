/*
 * Straight and circular sweep orders; None is set to zero, so it is the default.
 */
namespace Fentaza.Dreamscapes.Environment
{
    public enum SortDirection
    {
        None = 0,
        NorthToSouth,
        NorthWestToSouthEast,
        NorthEastToSouthWest,
        WestToEast,
        EastToWest,
        CircularOut,
        CircularIn
    }
}
