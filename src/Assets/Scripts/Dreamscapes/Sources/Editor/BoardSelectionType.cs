// Which layer of a board cell an editor picker selects.
namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// TILE is 0, so an unset selection type picks the tile layer.
    /// </summary>
    public enum BoardSelectionType
    {
        TILE,
        GRID,
        ENTITY
    }
}
