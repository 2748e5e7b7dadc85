// Something on top of a column that supplies new tiles to a grid.
public interface ITileSpawner
{
    GridTile TopGrid { get; }
    bool RespawnTileForGrid(GridTile grid);
}
