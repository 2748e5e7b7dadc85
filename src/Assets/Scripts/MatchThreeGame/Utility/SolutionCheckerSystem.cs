/*
 * Scans the board grid for matches and possible moves, and turns matches into despawns and new
 * explosive tiles. GetBestTile and GetBestSwapTile rank tiles by how many matches a tap or a swap
 * would make. CheckSolution collects the current matches through GetAllMatch, fires picked
 * explosives, and hands the matches to EvaluateSolutionList. That method asks the smart bomb
 * controller which bombs each match should create, then gathers, despawns and converts tiles,
 * queues bombs in pendingSmartBombList when an explosive was used, and reserves match audio.
 * RecreatePendingSmartBomb later turns the queued entries into explosive tiles.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentaza.Dreamscapes.Audio;
using Fentaza.Dreamscapes;

public class SolutionCheckerSystem : BaseSystem
{
    #region dependencies
    [Zenject.Inject]
    private MatchThreeBoard grids;

    [Zenject.Inject]
    private MatchThreeAssets _matchThreeAsset;
    [Zenject.Inject]
    private SmartBombController _smartBombController;
    [Zenject.Inject]
    private TileSpawnerSystem _tileSpawnerSystem;
    [Zenject.Inject]
    private MatchThreeRunningSystem _matchThreeRunningSystem;

    [Zenject.Inject]
    private MatchPoolAudioControlSystem matchPoolAudioController;
    #endregion

    /// <summary>
    /// Reset at the start of each GetAllMatch. Set when a match includes an undecorated explosive
    /// or a single picked explosive fires; EvaluateSolutionList reads it to choose the audio and
    /// the AnimateTime call.
    /// </summary>
    [HideInInspector]
    public bool solutionHasExplosion;
    /// <summary>
    /// Bombs held back because an explosive fired during the same check; RecreatePendingSmartBomb
    /// drains them.
    /// </summary>
    [HideInInspector]
    public SmartBombList pendingSmartBombList;

    public SolutionCheckerSystem()
    {
        pendingSmartBombList = new SmartBombList();
    }

    protected override void ExecuteSystem()
    {
    }

    public Tile GetBestTile()
    {
        Tile normalTileBestSolution = null;
        int normalTileMaxPossibleMatch = 0;

        Tile bombBestSolution = null;
        int bombMaxPossibleMatch = 0;
        for (int i = 0, length = grids.Count; i < length; i++)
        {
            List<GridTile> col = grids[i];
            for (int j = 0, length2 = col.Count; j < length2; j++)
            {
                if (col[j].HasTile() && !col[j].HasTileDecoration())
                {
                    // Explosives are ranked by range and normal tiles by GetSolutionAvailable. On
                    // a tie the first tile found, scanning column by column, is kept.
                    if (col[j].tile.IsExplosive)
                    {
                        ExplosiveData ed = (ExplosiveData)col[j].tile.tileData;

                        if (bombBestSolution == null)
                        {
                            bombBestSolution = col[j].tile;
                            bombMaxPossibleMatch = ed.range;
                        }
                        else
                        {
                            if (ed.range > bombMaxPossibleMatch)
                            {
                                bombBestSolution = col[j].tile;
                                bombMaxPossibleMatch = ed.range;
                            }
                        }
                    }
                    else
                    {
                        int numMatch = col[j].tile.GetSolutionAvailable();
                        // A normal tile counts only if at least 2 matches are available.
                        if (numMatch >= 2)
                        {
                            if (normalTileBestSolution == null)
                            {
                                normalTileBestSolution = col[j].tile;
                                normalTileMaxPossibleMatch = numMatch;
                            }
                            else
                            {
                                if (numMatch > normalTileMaxPossibleMatch)
                                {
                                    normalTileBestSolution = col[j].tile;
                                    normalTileMaxPossibleMatch = numMatch;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Any qualifying normal tile is returned ahead of every bomb, whatever the bomb's range.
        if (normalTileBestSolution != null)
        {
            return normalTileBestSolution;
        }

        if (bombBestSolution != null)
        {
            return bombBestSolution;
        }

        return null;
    }

    public SwapTilePair GetBestSwapTile(bool checkOnly = false)
    {
        SwapTilePair finalSwapTileResult = new SwapTilePair();

        Tile normalTileBestSolution = null;
        Tile normalSymmetricSat = null;
        int normalTileMaxPossibleMatch = 0;

        Tile bombBestSolution = null;
        Tile bombSymmetricSat = null;
        int maxExplosiveRange = 0;

        int gridLength = grids.Count;
        Tile tempSymmetricSat = null;
        for (int i = 0; i < gridLength; i++)
        {
            List<GridTile> col = grids[i];
            for (int j = 0, length = col.Count; j < length; j++)
            {
                tempSymmetricSat = null;
                if (col[j].HasTile() && !col[j].HasTileDecoration())
                {
                    int numMatch = col[j].tile.GetSwapSolutionAvailable(out tempSymmetricSat);
                    // A tile counts only if the swap would make at least 2 matches and a partner
                    // tile was returned to swap with.
                    if (numMatch >= 2 && tempSymmetricSat != null)
                    {
                        if (normalTileBestSolution == null || (numMatch > normalTileMaxPossibleMatch))
                        {
                            normalTileBestSolution = col[j].tile;
                            normalSymmetricSat = tempSymmetricSat;
                            normalTileMaxPossibleMatch = numMatch;
                        }

                        // In checkOnly mode the first valid pair is returned at once, not the best
                        // one.
                        if (checkOnly)
                        {
                            finalSwapTileResult.tile1 = normalTileBestSolution;
                            finalSwapTileResult.tile2 = normalSymmetricSat;

                            return finalSwapTileResult;
                        }
                    }
                }
            }
        }

        if (normalTileBestSolution != null && normalSymmetricSat != null)
        {
            finalSwapTileResult.tile1 = normalTileBestSolution;
            finalSwapTileResult.tile2 = normalSymmetricSat;
            return finalSwapTileResult;
        }

        if (bombBestSolution != null && bombSymmetricSat != null)
        {
            finalSwapTileResult.tile1 = bombBestSolution;
            finalSwapTileResult.tile2 = bombSymmetricSat;
            return finalSwapTileResult;
        }

        // Returns null, not an empty pair, when no swap makes a match.
        return null;
    }

    public void RecreatePendingSmartBomb()
    {
        // Handles the front entry and removes it on each pass until the list is empty, so bombs
        // are rebuilt in the order they were queued.
        while (pendingSmartBombList.Count > 0)
        {
            ExplosiveTile boomTile = null;

            if (pendingSmartBombList[0].chosenTile == null)
            {
                Debug.LogError("Pending BOMB NO Tile");

                if (pendingSmartBombList[0].chosenGrid.HasTile())
                {
                    pendingSmartBombList[0].chosenGrid.tile.Despawn(pendingSmartBombList[0].chosenTile.tileEntityData, false, false, true);
                }

                boomTile = _tileSpawnerSystem.SpawnExplosiveTileOn(pendingSmartBombList[0]);
            }
            else
            {
                // The chosen tile loses its immortal flag and is despawned, then converted in
                // place. The resulting bomb gets the flag back below.
                pendingSmartBombList[0].chosenTile.immortal = false;
                pendingSmartBombList[0].chosenTile.Despawn(pendingSmartBombList[0].chosenTile.tileEntityData, false, false, true);
                boomTile = pendingSmartBombList[0].chosenTile.TurnToNewExplosive(_matchThreeAsset.GetExplosiveData(pendingSmartBombList[0].explosiveType), pendingSmartBombList[0]);
            }

            if (boomTile != null)
            {
                boomTile.immortal = true;
                boomTile.FireBombSpawnedEvent();
            }

            pendingSmartBombList.RemoveAt(0);
        }
    }

    public SolutionList GetAllMatch()
    {
        //standard match
        SolutionList solutionList = new SolutionList();

        int gridLength = grids.Count;
        List<GridTile> col;
        int colLength = 0;

        solutionHasExplosion = false;
        for (int i = 0; i < gridLength; i++)
        {
            col = grids[i];
            colLength = col.Count;
            for (int j = 0; j < colLength; j++)
            {
                //Prepare it to be explodeable
                if (col[j].HasTile() && col[j].tile.IsExplosive && !col[j].tile.tileData.immortal)
                {
                    col[j].tile.immortal = false;
                }

                // Tiles already added to a solution are not checked again.
                if (!solutionList.ContainsTile(col[j].tile))
                {
                    Solution sol = col[j].CheckMatch(true);
                    if (sol != null)
                    {
                        // The scanned tile is added together with every tile in its solution.
                        if (sol.Count >= 2)
                        {
                            solutionList.AddTile(col[j].tile);

                            for (int k = 0, solLength = sol.Count; k < solLength; k++)
                            {
                                solutionList.AddTile(sol[k]);
                            }
                        }
                    }
                }
            }
        }

        return solutionList;
    }

    public bool CheckSolution(List<Tile> explosiveTiles = null, List<Tile> pickedTiles = null, bool checkOnly = false)
    {
        SolutionList solutions = GetAllMatch();

        bool validExplosive = false;

        if (explosiveTiles != null)
        {
            // A single explosive fires only if its data does not require a colour and the first
            // picked tile is matchable; it despawns toward that tile.
            if (explosiveTiles.Count == 1)
            {
                //Add color requirement for single explosive;
                if (((ExplosiveTileEntityData)explosiveTiles[0].tileEntityData).ExplosiveData.requireColor == false)
                {
                    if (pickedTiles.Count > 0)
                    {
                        if (pickedTiles[0].IsMatchable())
                        {
                            validExplosive = true;
                            explosiveTiles[0].Despawn(explosiveTiles[0].tileEntityData, false, false, true, NeighbourDirection.SELF, pickedTiles[0]);
                            solutionHasExplosion = true;
                        }
                    }
                }
            }
            else if (explosiveTiles.Count == 2)
            {
                // Two explosives run a combo and return at once, so ordinary matches are not
                // evaluated on this call.
                _smartBombController.ExecuteExplosiveCombo((ExplosiveTile)explosiveTiles[0], (ExplosiveTile)explosiveTiles[1]);
                validExplosive = true;
                return validExplosive;
            }
        }

        // Still runs after a single explosive has fired; validExplosive then keeps ordinary tiles
        // from being despawned and sends new bombs to the pending list.
        EvaluateSolutionList(solutions, validExplosive, pickedTiles, checkOnly);

        // True if any match existed or a single explosive fired.
        if (solutions.Count > 0)
        {
            return true;
        }

        return validExplosive;
    }

    private void EvaluateSolutionList(SolutionList solList, bool validExplosive, List<Tile> pickedTiles = null, bool checkOnly = false)
    {
        int solCount = solList.Count;
        int gridCount = 0;

        //This check only -> to make some hardlevel works. Auto win can still have explosive, but explosive wont happen
        if (!checkOnly)
        {
            // In checkOnly mode nothing below runs, so the board and the audio are left unchanged.
            for (int i = 0; i < solCount; i++)
            {
                gridCount = solList[i].Count;
                SmartBombList sbList = _smartBombController.GetBestExplosiveForSolution(solList[i], pickedTiles);
                int sbCount = sbList.Count;

                //Gather explosion item together around the chosen item
                for (int sbIndex = 0; sbIndex < sbCount; sbIndex++)
                {
                    // Tiles in a solution whose smart bomb has no explosion are gathered toward
                    // that bomb's chosen tile.
                    if (!sbList[sbIndex].HasExplosion())
                    {
                        for (int sbLIndex = 0; sbLIndex < sbList[sbIndex].solution.Count; sbLIndex++)
                        {
                            if (!sbList[sbIndex].solution[sbLIndex].Equals(sbList[sbIndex].chosenTile))
                            {
                                sbList[sbIndex].solution[sbLIndex].Gather(sbList[sbIndex].chosenTile);
                            }
                        }
                    }
                }

                for (int j = 0; j < gridCount; j++)
                {
                    // Tiles chosen to become bombs are handled in the loop below; every other
                    // matched tile is handled here.
                    bool found = !sbList.ContainChosenTile(solList[i][j]);

                    if (found)
                    {
                        if (solList[i][j].IsExplosive && !solList[i][j].HasDecoration() && !solutionHasExplosion)
                        {
                            solutionHasExplosion = true;
                        }

                        //Add special for explosive. They need to be created anyway
                        if (!validExplosive)
                        {
                            // When a picked explosive fired, ordinary matched tiles are not
                            // despawned here.
                            solList[i][j].Despawn(solList[i][j].tileEntityData, false, false, true);
                        }
                    }
                }

                if (sbCount > 0)
                {
                    for (int k = 0; k < sbCount; k++)
                    {
                        // Without an explosive the bomb is created now. Otherwise it is queued
                        // once in pendingSmartBombList.
                        if (!validExplosive)
                        {
                            if (sbList[k].chosenTile.IsExplosive && !sbList[k].chosenTile.HasDecoration() && !solutionHasExplosion)
                            {
                                solutionHasExplosion = true;
                            }

                            // Read before Despawn. A chosen tile that had a decoration is
                            // despawned but not turned into a bomb, though the make-explosive
                            // audio is still reserved.
                            bool hasDecoration = sbList[k].chosenTile.HasDecoration();

                            sbList[k].chosenTile.Despawn(sbList[k].chosenTile.tileEntityData, false, false, true);

                            if (!hasDecoration)
                            {
                                var boomTile = sbList[k].chosenTile.TurnToNewExplosive(_matchThreeAsset.GetExplosiveData(sbList[k].explosiveType), sbList[k]);

                                boomTile.immortal = true;
                                boomTile.FireBombSpawnedEvent();
                            }

                            matchPoolAudioController.ReserveMatchAudio(AudioMatchType.MAKE_EXPLOSIVE);
                        }
                        else if (!pendingSmartBombList.Contains(sbList[k]))
                        {
                            pendingSmartBombList.Add(sbList[k]);
                        }
                    }
                }
            }

            // Audio is reserved once per call: the normal match sound, then either AnimateTime
            // when nothing exploded or the NONE type when something did, and then the reserved
            // sounds play.
            if(solList.Count > 0)
            {
                matchPoolAudioController.ReserveMatchAudio(AudioMatchType.NORMAL_MATCH);

                if (!solutionHasExplosion)
                {
                    _matchThreeRunningSystem.AnimateTime();
                }
                else
                {
                    matchPoolAudioController.ReserveMatchAudio(AudioMatchType.NONE);
                }

                matchPoolAudioController.PlayReservedMatchType();
            }
        }        
    }
}
