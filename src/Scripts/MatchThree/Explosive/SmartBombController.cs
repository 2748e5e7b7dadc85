/*
 * Turns a matched set of tiles into explosive bombs and resolves what happens when two explosives
 * are combined. GetBestExplosiveForSolution copies the solution and passes the copy through the
 * rainbow, area, flying and stripe checks in that order. Each check removes the tiles it uses, so
 * later checks only see what is left and larger shapes are claimed first. ExecuteExplosiveCombo
 * picks which explosive despawns, carrying the other as partner, by a fixed priority of types.
 * GetSmartBomb describes one existing explosive as a SmartBomb.
 */
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class SmartBombController
{
    [Inject] private MatchThreeAssets _matchThreeAsset;

	public SmartBombController ()
	{

	}

    /// <summary>
    /// Working on a copy leaves the caller's solution intact; pickedTiles is passed unchanged to
    /// every SmartBomb created.
    /// </summary>
    public SmartBombList GetBestExplosiveForSolution(Solution solution, List<Tile> pickedTiles = null)
    {
        SmartBombList smartBombs = new SmartBombList();
        Solution tempSolution = new Solution();
        for (int i = 0, solutionCount = solution.Count; i < solutionCount; i++)
        {
            tempSolution.Add(solution[i]);
        }

        // Order matters: in a straight run of five the second tile has exactly three tiles beyond
        // it and would pass the stripe test, so rainbow runs first to claim the run whole.
        CheckRainbow(tempSolution, ref smartBombs, pickedTiles);
        CheckArea(tempSolution, ref smartBombs, pickedTiles);
        CheckFlying(tempSolution, ref smartBombs, pickedTiles);
        CheckStripe(tempSolution, ref smartBombs, pickedTiles);


        return smartBombs;
    }

    /// <summary>
    /// Looks for five in a line: a tile with exactly four solution tiles in its row at larger
    /// columns, or else exactly four in its column at larger rows. Only coordinates are compared,
    /// not adjacency. In a row of six the leftmost tile sees five and is skipped; the second sees
    /// four and anchors the bomb, leaving the leftmost behind.
    /// </summary>
    private void CheckRainbow(Solution solution, ref SmartBombList smartBombs, List<Tile> pickedTiles = null)
    {
        if (solution.Count >= 5)
        {
            List<Tile> sameRow = null;
            int i = 0;
            while (i < solution.Count)
            {
                sameRow = solution.FindAll(x => x.row == solution[i].row && x.column > solution[i].column);
                if (sameRow.Count == 4)
                {
                    sameRow.Add(solution[i]);
                    for (int n = 0; n < sameRow.Count; n++)
                    {
                        solution.Remove(sameRow[n]);
                    }

                    SmartBomb smartBomb = new SmartBomb(ExplosiveType.RAINBOW, sameRow, pickedTiles);
                    smartBomb.matchDirection = MatchDirection.HORIZONTAL;
                    smartBombs.Add(smartBomb);

                    // Removing tiles shifts indices, so the scan starts over from the first
                    // remaining tile.
                    i = 0; // restart i
                }
                else
                {
                    sameRow = solution.FindAll(x => x.column == solution[i].column && x.row > solution[i].row);
                    if (sameRow.Count == 4)
                    {
                        sameRow.Add(solution[i]);
                        for (int n = 0; n < sameRow.Count; n++)
                        {
                            solution.Remove(sameRow[n]);
                        }

                        SmartBomb smartBomb = new SmartBomb(ExplosiveType.RAINBOW, sameRow, pickedTiles);
                        smartBomb.matchDirection = MatchDirection.VERTICAL;
                        smartBombs.Add(smartBomb);

                        i = 0; // restart i
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds a corner or cross shape: a tile with at least two other solution tiles in its row and
    /// at least two in its column. Example with (column,row): (1,1),(2,1),(3,1),(2,2),(2,3). At
    /// (2,1) the row holds (1,1),(3,1) and the column (2,2),(2,3), so all five become one AREA
    /// bomb.
    /// </summary>
    private void CheckArea(Solution solution, ref SmartBombList smartBombs, List<Tile> pickedTiles = null)
    {
        if (solution.Count >= 5)
        {
            List<Tile> row = null;
            List<Tile> column = null;
            List<Tile> combineList = null;
            int i = 0;
            while (i < solution.Count)
            {
                if (smartBombs.ContainTile(solution[i])) continue;

                row = solution.FindAll(x => x.row == solution[i].row && x.column != solution[i].column);
                column = solution.FindAll(x => x.column == solution[i].column && x.row != solution[i].row);

                if (row.Count >= 2 && column.Count >= 2)
                {
                    combineList = new List<Tile>();
                    combineList.Add(solution[i]);
                    combineList.AddRange(row);
                    combineList.AddRange(column);

                    for (int n = 0; n < combineList.Count; n++)
                    {
                        solution.Remove(combineList[n]);
                    }

                    SmartBomb smartBomb = new SmartBomb(ExplosiveType.AREA, combineList, pickedTiles);
                    smartBomb.matchDirection = MatchDirection.BOTH;
                    smartBombs.Add(smartBomb);

                    i = 0; // restart i
                }
                else
                {
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Finds a 2x2 square: for a tile and each diagonal neighbour it looks up the two tiles that
    /// complete the square. diffRow holds the neighbour's column offset and diffColumn its row
    /// offset. Example: a tile at (3,3) with a neighbour at (4,4) gives offsets 1 and 1, so it
    /// looks for (3,4) and (4,3). If both are in the solution, the four form a FLYING bomb.
    /// </summary>
    private void CheckFlying(Solution solution, ref SmartBombList smartBombs, List<Tile> pickedTiles = null)
    {
        if (solution.Count >= 4)
        {
            List<Tile> adjDiagonal = null;
            List<Tile> combineList = null;
            int diffRow;
            int diffColumn;
            int count;
            Tile row;
            Tile column;

            int i = 0;
            while (i < solution.Count)
            {
                adjDiagonal = solution.FindAll(x => (Mathf.Abs(x.row - solution[i].row) == 1 && Mathf.Abs(x.column - solution[i].column) == 1));
                count = adjDiagonal.Count;
                if (count > 0)
                {
                    int j = 0;
                    while (j < count)
                    {
                        diffRow = (adjDiagonal[j].column - solution[i].column);
                        diffColumn = (adjDiagonal[j].row - solution[i].row);

                        row = solution.Find(y => (y.column == (adjDiagonal[j].column - diffRow) && y.row == adjDiagonal[j].row));
                        column = solution.Find(y => (y.row == (adjDiagonal[j].row - diffColumn) && y.column == adjDiagonal[j].column));

                        if (row != null && column != null)
                        {
                            combineList = new List<Tile>();
                            combineList.Add(solution[i]);
                            combineList.Add(row);
                            combineList.Add(column);
                            combineList.Add(adjDiagonal[j]);

                            for (int n = 0; n < combineList.Count; n++)
                            {
                                solution.Remove(combineList[n]);
                            }

                            SmartBomb smartBomb = new SmartBomb(ExplosiveType.FLYING, combineList, pickedTiles);
                            smartBomb.matchDirection = MatchDirection.BOTH;
                            smartBombs.Add(smartBomb);

                            // The break leaves j below count, so the check after the loop does not
                            // advance i and the scan restarts at 0.
                            i = 0; // restart i
                            break;
                        }

                        j++;
                    }

                    // Only when no diagonal neighbour completed a square does the scan move to the
                    // next tile.
                    if (j == count)
                    {
                        i++;
                    }
                }
                else
                {
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Same scan as the rainbow check but for four in a line: exactly three tiles at larger columns
    /// in the row, else at larger rows in the column. It runs last and sees only tiles no other
    /// shape claimed.
    /// </summary>
    private void CheckStripe(Solution solution, ref SmartBombList smartBombs, List<Tile> pickedTiles = null)
    {
        if (solution.Count >= 4)
        {
            List<Tile> sameLine = null;

            int i = 0;
            while (i < solution.Count)
            {
                if (smartBombs.ContainTile(solution[i])) continue;

                sameLine = solution.FindAll(x => x.row == solution[i].row && x.column > solution[i].column);
                if (sameLine.Count == 3)
                {
                    sameLine.Add(solution[i]);
                    for (int n = 0; n < sameLine.Count; n++)
                    {
                        solution.Remove(sameLine[n]);
                    }

                    SmartBomb smartBomb = new SmartBomb(ExplosiveType.STRIPE, sameLine, pickedTiles);
                    smartBomb.matchDirection = MatchDirection.HORIZONTAL;
                    smartBombs.Add(smartBomb);

                    i = 0; // restart i
                }
                else
                {
                    sameLine = solution.FindAll(x => x.column == solution[i].column && x.row > solution[i].row);
                    if (sameLine.Count == 3)
                    {
                        sameLine.Add(solution[i]);
                        for (int n = 0; n < sameLine.Count; n++)
                        {
                            solution.Remove(sameLine[n]);
                        }

                        SmartBomb smartBomb = new SmartBomb(ExplosiveType.STRIPE, sameLine, pickedTiles);
                        smartBomb.matchDirection = MatchDirection.VERTICAL;
                        smartBombs.Add(smartBomb);

                        i = 0; // restart i
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves two combined explosives by priority: rainbow, then flying, then stripe, then area,
    /// then anything else. Each despawning explosive carries the other as its last argument; some
    /// branches despawn only one of the two. The four leading arguments are the same in every call.
    /// </summary>
    public void ExecuteExplosiveCombo(ExplosiveTile exp1, ExplosiveTile exp2)
    {
        // If both are rainbow, only exp1 despawns, with exp2 as partner.
        if (exp1.ExplosiveData.explosiveType == ExplosiveType.RAINBOW)
        {
            exp1.Despawn(exp1.tileEntityData, false, false, true, NeighbourDirection.SELF, exp2);
        }
        else if (exp2.ExplosiveData.explosiveType == ExplosiveType.RAINBOW)
        {
            exp2.Despawn(exp2.tileEntityData, false, false, true, NeighbourDirection.SELF, exp1);
        }
        else if (exp1.ExplosiveData.explosiveType == ExplosiveType.FLYING || exp2.ExplosiveData.explosiveType == ExplosiveType.FLYING)
        {
            // Reorders so tempExp1 is the flying one. Two flying tiles both despawn, the second
            // with no partner; a flying tile with any other type despawns alone, carrying the
            // other.
            ExplosiveTile tempExp1 = exp1;
            ExplosiveTile tempExp2 = exp2;
            if (tempExp1.ExplosiveData.explosiveType != ExplosiveType.FLYING)
            {
                tempExp1 = exp2;
                tempExp2 = exp1;
            }

            if (tempExp1.ExplosiveData.explosiveType.Equals(tempExp2.ExplosiveData.explosiveType))
            {
                tempExp1.Despawn(tempExp1.tileEntityData, false, false, true, NeighbourDirection.SELF, tempExp2);
                tempExp2.Despawn(tempExp2.tileEntityData, false, false, true, NeighbourDirection.SELF, null);
            }
            else
            {
                tempExp1.Despawn(tempExp1.tileEntityData, false, false, true, NeighbourDirection.SELF, tempExp2);
            }
        }
        else if (exp1.ExplosiveData.explosiveType == ExplosiveType.STRIPE || exp2.ExplosiveData.explosiveType == ExplosiveType.STRIPE)
        {
            // Two stripes: only exp1 despawns, carrying exp2.
            if (exp1.ExplosiveData.explosiveType == ExplosiveType.STRIPE && exp2.ExplosiveData.explosiveType == ExplosiveType.STRIPE)
            {
                exp1.Despawn(exp1.tileEntityData, false, false, true, NeighbourDirection.SELF, exp2);
            }
            else
            {
                ExplosiveTile tempExp1 = exp1;
                ExplosiveTile tempExp2 = exp2;
                // Puts the stripe first; when the stripe was exp2, the two tiles also exchange
                // grids through SetGrid.
                if (tempExp1.ExplosiveData.explosiveType != ExplosiveType.STRIPE)
                {
                    tempExp1 = exp2;
                    tempExp2 = exp1;

                    GridTile grid = tempExp1.grid;
                    tempExp1.SetGrid(tempExp2.grid);
                    tempExp2.SetGrid(grid);
                }

                // Stripe with area: only the stripe despawns, after SetStripeAreaGrid receives
                // exp1's grid. With any other partner type, both despawn, each carrying the other.
                if (tempExp2.ExplosiveData.explosiveType == ExplosiveType.AREA)
                {
                    ((StripeExplosiveTile)tempExp1).SetStripeAreaGrid(exp1.grid);
                    tempExp1.Despawn(tempExp1.tileEntityData, false, false, true, NeighbourDirection.SELF, tempExp2);
                }
                else
                {
                    exp1.Despawn(exp1.tileEntityData, false, false, true, NeighbourDirection.SELF, exp2);
                    exp2.Despawn(exp2.tileEntityData, false, false, true, NeighbourDirection.SELF, exp1);
                }
            }
        }
        else if (exp1.ExplosiveData.explosiveType == ExplosiveType.AREA || exp2.ExplosiveData.explosiveType == ExplosiveType.AREA)
        {
            // Two areas: only exp1 despawns; area with another type: both despawn.
            if (exp1.ExplosiveData.explosiveType == ExplosiveType.AREA && exp2.ExplosiveData.explosiveType == ExplosiveType.AREA)
            {
                exp1.Despawn(exp1.tileEntityData, false, false, true, NeighbourDirection.SELF, exp2);
            }
            else
            {
                exp1.Despawn(exp1.tileEntityData, false, false, true, NeighbourDirection.SELF, exp2);

                exp2.Despawn(exp2.tileEntityData, false, false, true, NeighbourDirection.SELF, exp1);
            }
        }
        else
        {
            // Neither tile is rainbow, flying, stripe or area, so both despawn, each carrying the
            // other.
            exp1.Despawn(exp1.tileEntityData, false, false, true, NeighbourDirection.SELF, exp2);

            exp2.Despawn(exp2.tileEntityData, false, false, true, NeighbourDirection.SELF, exp1);
        }
    }

    /// <summary>
    /// Builds a bare SmartBomb with only the explosive type and, for stripes, a match direction
    /// crossing the stripe: a HORIZONTAL stripe gives VERTICAL, any other gives HORIZONTAL. Other
    /// types keep the default matchDirection.
    /// </summary>
    public SmartBomb GetSmartBomb(ExplosiveTile expt)
    {
        SmartBomb smartBomb = new SmartBomb();
        smartBomb.explosiveType = expt.ExplosiveData.explosiveType;

        if (expt is StripeExplosiveTile)
        {
            if (((StripeExplosiveTile) expt).StripeDirection == StripeDirection.HORIZONTAL)
            {
                smartBomb.matchDirection = MatchDirection.VERTICAL;
            }
            else
            {
                smartBomb.matchDirection = MatchDirection.HORIZONTAL;
            }
        }

        return smartBomb;
    }
}
