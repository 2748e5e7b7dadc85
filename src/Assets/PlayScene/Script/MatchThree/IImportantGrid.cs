// A board entity that still matters for the level goals and can point at the grid to work on.
using System.Collections.Generic;

public interface IImportantGrid
{
    bool IsInGoal(List<GoalProgress> progress);
    /// <summary>
    /// excludedGrids lists grids that the returned grid should not be chosen from.
    /// </summary>
    GridTile GetImportantTargetGrid(List<GridTile> excludedGrids);
}
