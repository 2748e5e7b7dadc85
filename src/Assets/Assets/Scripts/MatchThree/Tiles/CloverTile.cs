/*
 * Picks a target grid by walking down from this tile's grid. Each step moves to the bottom
 * neighbour. If that grid is a none grid, the walk sidesteps left or right, or stops. The last
 * valid, destroyable, non-excluded grid is kept as the target, and the walk ends at the first such
 * grid whose tile cannot move or when no grid is left.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloverTile : Tile {
    public override GridTile GetImportantTargetGrid(List<GridTile> excludedGrids) {
        if (grid != null) {
            var currentGrid = grid;
            GridTile targetGrid = null;

            bool isReadyToBreak = false;
            int attempt = 0;

            // The loop ends only when currentGrid becomes null or a target with an unmoveable tile
            // is found.
            while (!isReadyToBreak) {
                if (currentGrid != null) {
                    currentGrid = currentGrid.GetNeighbourGrid (NeighbourDirection.BOTTOM, true);

                    if (currentGrid != null) {
                        if (currentGrid.IsNone ()) {
                            var left = currentGrid.GetNeighbourGrid (NeighbourDirection.LEFT, false, false);
                            var right = currentGrid.GetNeighbourGrid (NeighbourDirection.RIGHT, false, false);

                            GridTile leftTop = null;
                            GridTile rightTop = null;

                            // On the first step (attempt 0), leftTop and rightTop stay null, so
                            // the walk sidesteps left whenever a left grid exists.
                            if (attempt > 0) {
                                leftTop = left == null ? null : left.GetNeighbourGrid (NeighbourDirection.TOP, false, false);
                                rightTop = right == null ? null : right.GetNeighbourGrid (NeighbourDirection.TOP, false, false);
                            }

                            // The walk sidesteps only to a side whose upper grid is missing or not
                            // moveable; left is tried before right. If neither side qualifies,
                            // currentGrid becomes null and the next pass ends the walk.
                            if ((leftTop == null || !leftTop.IsMoveAble (false, true)) && left != null) {
                                currentGrid = left;
                            } else if ((rightTop == null || !rightTop.IsMoveAble (false, true)) && right != null) {
                                currentGrid = right;
                            } else {
                                currentGrid = null;
                            }
                        }

                        if (IsImportantGridValid (currentGrid) && currentGrid.HasTile () && currentGrid.tile.IsDestroyable ()) {

                            // An excluded grid is never taken as the target, but currentGrid has
                            // already advanced, so the next pass keeps walking down from it.
                            if (excludedGrids.Contains (currentGrid)) {
                                attempt++;
                                continue;
                            }

                            targetGrid = currentGrid;

                            // A moveable tile only sets a provisional target that a deeper grid
                            // can replace; an unmoveable one ends the search.
                            if (!targetGrid.tile.IsMoveable ()) {
                                isReadyToBreak = true;
                            }
                        }
                    }
                } else {
                    isReadyToBreak = true;
                }
                attempt++;
            }
            // Returns null when this tile has no grid or no grid on the path qualified.
            if (targetGrid != null)
                return targetGrid;
        }

        return null;
    }

    bool IsImportantGridValid (GridTile grid) {
        return grid != null && !grid.IsNone ();
    }
}
