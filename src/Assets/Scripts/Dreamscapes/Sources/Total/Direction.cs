/*
 * The four cardinal and four diagonal compass directions.
 */
namespace Fentaza.Dreamscapes
{
    public enum Direction
    {
        North,
        South,
        West,
        East,
        NorthEast,
        NorthWest,
        SouthEast,
        SouthWest
    }
}
