// Marks asset data that describes a board tile and can be loaded by key.
public interface ITileData
{
}
