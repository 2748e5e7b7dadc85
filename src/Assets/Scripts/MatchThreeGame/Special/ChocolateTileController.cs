/*
 * Keeps a list of every ChocolateTile on the board and, at each end turn, converts neighbouring
 * tiles into chocolate. Initialize fills the list from a board scan. RefreshChocolateSystem
 * registers with the board pool's end-turn list and the tile spawn and despawn signals while at
 * least one chocolate is tracked, and unregisters once the list empties. The despawn handler sets
 * chocolateDestroyed, which OnSpecialEndTurn reads before spreading and then clears. Spreading
 * sorts each chocolate's candidates into objective, explosive and other buckets keyed by chocolate
 * tile data, then converts up to maxChocolateReplicate tiles per chocolate type in a fixed
 * priority.
 */
using Fentaza.Dreamscapes;
using System.Collections.Generic;
using UnityEngine;

public class ChocolateTileController : System.IDisposable, ISpecialEndTurn
{
    [Zenject.Inject]
    private LevelData levelData;
    [Zenject.Inject]
    private MatchThreeBoard board;
    [Zenject.Inject]
    private BoardPool boardPool;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.MatchThreeSignal.TileSpawnedSignal tileSpawnedSignal;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.MatchThreeSignal.TileDespawnedSignal tileDespawnedSignal;
    [Zenject.Inject]
    private MatchThreeSpecialSetting specialSetting;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.BookKeepingMatchThreeData bookKeepingMatchThreeData;

    /// <summary>
    /// Tracked chocolates. The handlers check Contains before adding or removing, so each tile
    /// appears once, and an empty list means the controller is dormant.
    /// </summary>
    private List<ChocolateTile> allChocolates;
    /// <summary>
    /// True while the controller is listening to the signals and is registered as an end-turn
    /// handler. Dispose and RefreshChocolateSystem both check it, so listeners are only added or
    /// removed in matching pairs.
    /// </summary>
    private bool chocolateExists;

    public ChocolateTileController()
    {
    }

    /// <summary>
    /// Set when a tracked chocolate despawns and cleared at the end of every OnSpecialEndTurn call,
    /// so it covers the span between two end turns.
    /// </summary>
    public bool chocolateDestroyed { get; private set; }

    #region IInitializable Implementation
    public void Initialize()
    {
        // A fresh list is built on each call, and null board entries are skipped.
        allChocolates = new List<ChocolateTile>();
        board.ExecuteActionOnAllTile(
            (tile =>
            {
                if (tile != null && tile is ChocolateTile)
                {
                    allChocolates.Add((ChocolateTile)tile);
                }
            })
        );
        // If no chocolate was found, nothing is registered, and this controller gets no end-turn
        // calls until a chocolate spawns.
        RefreshChocolateSystem();
    }
    #endregion

    #region IDisposable Implementation
    public void Dispose()
    {
        // The listeners are attached only while chocolateExists is true, so unlistening is guarded
        // by the same flag.
        if (chocolateExists)
        {
            tileSpawnedSignal.Unlisten(HandleOnTileSpawned);
            tileDespawnedSignal.Unlisten(HandleOnTileDespawned);
        }
    }
    #endregion

    #region Public Methods
    #endregion

    #region Private Methods
    /// <summary>
    /// Acts only on a change of state. An active controller with an empty list unregisters, and a
    /// dormant controller with a non-empty list registers. Every other case does nothing, so
    /// repeated calls are harmless.
    /// </summary>
    private void RefreshChocolateSystem()
    {
        if (chocolateExists)
        {
            if (allChocolates.Count == 0)
            {
                boardPool.RemoveSpecialEndTurn(this);
                tileSpawnedSignal.Unlisten(HandleOnTileSpawned);
                tileDespawnedSignal.Unlisten(HandleOnTileDespawned);
                chocolateExists = false;

                if (Debug.isDebugBuild)
                {
                    Debug.Log("<color=#AA5500>Chocolate Spawner Stop!!</color>");
                }
            }
        }
        else
        {
            if (allChocolates.Count > 0)
            {
                boardPool.AddSpecialEndTurn(this);
                tileSpawnedSignal.Listen(HandleOnTileSpawned);
                tileDespawnedSignal.Listen(HandleOnTileDespawned);
                chocolateExists = true;

                if (Debug.isDebugBuild)
                {
                    Debug.Log("<color=#AA5500>Chocolate Spawner Start!!</color>");
                }
            }
        }
    }
    #endregion

    #region Handlers
    private void HandleOnTileSpawned(Tile newTile)
    {
        if (newTile is ChocolateTile)
        {
            // Repeated spawn events for the same tile are ignored, which keeps the list free of
            // duplicates.
            if (!allChocolates.Contains((ChocolateTile)newTile))
            {
                allChocolates.Add((ChocolateTile)newTile);
                // Spawning the first chocolate on a board with none activates the controller.
                RefreshChocolateSystem();
            }
        }
    }

    private void HandleOnTileDespawned(Tile despawnedTile, TileEntityData despawner)
    {
        if (despawnedTile is ChocolateTile)
        {
            // Only a tracked chocolate sets chocolateDestroyed; an untracked one is ignored.
            if (allChocolates.Contains((ChocolateTile)despawnedTile))
            {
                chocolateDestroyed = true;
                allChocolates.Remove((ChocolateTile)despawnedTile);
                // Removing the last chocolate unregisters the controller, so OnSpecialEndTurn
                // stops being called for it.
                RefreshChocolateSystem();
            }
        }
    }
    #endregion

    /// <summary>
    /// Set to false when OnSpecialEndTurn starts and to true when it returns. The spreading runs
    /// synchronously, so the flag is true again by the time the call ends.
    /// </summary>
    public bool finishSpecial { get; set; }

    public int endTurnOrder
    {
        // The chocolate's sort key is 2 in SpecialEndTurnSortOrder.
        get { return SpecialEndTurnSortOrder.END_TURN_ORDER_CHOCOLATE; }
    }

    public void OnSpecialEndTurn()
    {
        finishSpecial = false;
        // Spreading is skipped only when a chocolate was destroyed since the last end turn and
        // requireChocoNotDestroyed is on. With destroyed true and the setting false, it still
        // spreads.
        if (!chocolateDestroyed || !specialSetting.requireChocoNotDestroyed)
        {
            // Each distinct chocolate tile data found this turn gets one pass of the replication
            // loop below. The three dictionaries key their candidate lists by that data, so
            // different chocolate types spread independently.
            List<TileData> chocolateTileDatas = new List<TileData>();
            Dictionary<TileData, List<Tile>> chocolateCandidatesObjectiveTiles = new Dictionary<TileData, List<Tile>>();
            Dictionary<TileData, List<Tile>> chocolateCandidatesTopSpawnerTiles = new Dictionary<TileData, List<Tile>>();
            Dictionary<TileData, List<Tile>> chocolateCandidatesOtherTiles = new Dictionary<TileData, List<Tile>>();

            int chocolateCount = allChocolates.Count;
            for (int i = 0; i < chocolateCount; i++)
            {
                // A chocolate that cannot spread contributes neither its type nor any candidates.
                bool isValidToSpread = allChocolates[i].IsValidToSpreadChocolate();
                if (isValidToSpread)
                {
                    var chocolateCandidates = allChocolates[i].GetChocolateCandidates();
                    // A chocolate without behaviour data or entity data is skipped after its
                    // candidates have been fetched.
                    if (allChocolates[i].entityBehaviourData == null)
                    {
                        continue;
                    }
                    var currentTileData = (TileData)allChocolates[i].entityBehaviourData.entityData;
                    if (currentTileData == null)
                    {
                        continue;
                    }
                    // Several chocolates of the same type share one entry, so the replication
                    // count applies per type, not per chocolate.
                    if (!chocolateTileDatas.Contains(currentTileData))
                    {
                        chocolateTileDatas.Add(currentTileData);
                    }

                    int candidateCount = chocolateCandidates.Count;
                    for (int j = 0; j < candidateCount; j++)
                    {
                        // Candidates without entity data cannot be classified and are dropped.
                        if (chocolateCandidates[j].entityBehaviourData == null)
                        {
                            continue;
                        }

                        if (chocolateCandidates[j].entityBehaviourData.entityData == null)
                        {
                            continue;

                        }
                        // A goal-related candidate enters the objective bucket only if
                        // RandomContainTileData also returns true for it. Otherwise it is dropped,
                        // because the else branches below are not reached.
                        var containData = bookKeepingMatchThreeData.GoalContainData(chocolateCandidates[j].entityBehaviourData.entityData);
                        if (containData)
                        {
                            var containRandomData = levelData.RandomContainTileData((TileData)chocolateCandidates[j].entityBehaviourData.entityData);
                            if (containRandomData)
                            {
                                if (!chocolateCandidatesObjectiveTiles.ContainsKey(currentTileData))
                                {
                                    chocolateCandidatesObjectiveTiles.Add(currentTileData, new List<Tile>());
                                }
                                // A tile next to two chocolates of the same type is listed once
                                // for that type, so it cannot be picked twice.
                                if (!chocolateCandidatesObjectiveTiles[currentTileData].Contains(chocolateCandidates[j]))
                                {
                                    chocolateCandidatesObjectiveTiles[currentTileData].Add(chocolateCandidates[j]);
                                }
                            }
                        }
                        else if (chocolateCandidates[j].IsExplosive)
                        {
                            // This bucket holds the explosive candidates.
                            if (!chocolateCandidatesTopSpawnerTiles.ContainsKey(currentTileData))
                            {
                                chocolateCandidatesTopSpawnerTiles.Add(currentTileData, new List<Tile>());
                            }
                            if (!chocolateCandidatesTopSpawnerTiles[currentTileData].Contains(chocolateCandidates[j]))
                            {
                                chocolateCandidatesTopSpawnerTiles[currentTileData].Add(chocolateCandidates[j]);
                            }
                        }
                        else
                        {
                            if (!chocolateCandidatesOtherTiles.ContainsKey(currentTileData))
                            {
                                chocolateCandidatesOtherTiles.Add(currentTileData, new List<Tile>());
                            }
                            if (!chocolateCandidatesOtherTiles[currentTileData].Contains(chocolateCandidates[j]))
                            {
                                chocolateCandidatesOtherTiles[currentTileData].Add(chocolateCandidates[j]);
                            }
                        }
                    }
                }
            }

            // Second phase: for each chocolate type, convert at most maxChocolateReplicate tiles,
            // one per iteration.
            int chocolateTileTypeCount = chocolateTileDatas.Count;
            if (Debug.isDebugBuild)
            {
                Debug.Log("random for choco type " + chocolateTileTypeCount);
            }
            for (int chocoTypeCounter = 0; chocoTypeCounter < chocolateTileTypeCount; chocoTypeCounter++)
            {
                // Once every bucket for the type is empty, the remaining iterations convert
                // nothing.
                int replicateCount = specialSetting.maxChocolateReplicate;
                TileData currentOperatedTileData = chocolateTileDatas[chocoTypeCounter];

                for (int i = 0; i < replicateCount; i++)
                {
                    //define specific pointer tiles for this special endTurn
                    bool hasDestination = chocolateCandidatesObjectiveTiles.ContainsKey(currentOperatedTileData)
                        && chocolateCandidatesObjectiveTiles[currentOperatedTileData].Count > 0;

                    bool hasElse = chocolateCandidatesOtherTiles.ContainsKey(currentOperatedTileData)
                        && chocolateCandidatesOtherTiles[currentOperatedTileData].Count > 0;

                    bool hasExplosive = chocolateCandidatesTopSpawnerTiles.ContainsKey(currentOperatedTileData)
                                        && chocolateCandidatesTopSpawnerTiles[currentOperatedTileData].Count > 0;

                    Tile selectedCandidateForChocolate = null;

                    // Priority order: objective tiles first, then other tiles, and explosive tiles
                    // only when the other two are empty.
                    if (hasDestination)
                    {
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("<color=#AA5500>Chocolate Spawn On Objective</color>");
                        }

                        selectedCandidateForChocolate = chocolateCandidatesObjectiveTiles[currentOperatedTileData][UnityEngine.Random.Range(0, chocolateCandidatesObjectiveTiles[currentOperatedTileData].Count)];
                        // Removing the chosen tile from its bucket keeps later iterations for this
                        // type from picking it again.
                        chocolateCandidatesObjectiveTiles[currentOperatedTileData].Remove(selectedCandidateForChocolate);
                    }
                    else if (hasElse)
                    {
                        int targetChance = specialSetting.chocoSpawnerTargetChance;
                        // The int overload of Random.Range excludes the upper bound, so the roll
                        // is 0 to 99. With a targetChance of 30, a roll of 0 to 29 picks any
                        // random tile and anything else picks a topmost tile. A chance of 0 always
                        // picks topmost, and 100 or more always picks random.
                        int randomPercentage = UnityEngine.Random.Range(0, 100);

                        //% info as to whether it will be spawned randomly or topmost
                        if (randomPercentage < targetChance)
                        {
                            if (Debug.isDebugBuild)
                            {
                                Debug.Log("<color=#AA5500>Chocolate Spawn On All Random</color>");
                            }

                            selectedCandidateForChocolate = chocolateCandidatesOtherTiles[currentOperatedTileData][UnityEngine.Random.Range(0, chocolateCandidatesOtherTiles[currentOperatedTileData].Count)];
                            chocolateCandidatesOtherTiles[currentOperatedTileData].Remove(selectedCandidateForChocolate);
                        }
                        else
                        {
                            if (Debug.isDebugBuild)
                            {
                                Debug.Log("<color=#AA5500>Chocolate Spawn On Top Spawner</color>");
                            }

                            // Starts above any real row, so the first candidate always sets it. A
                            // lower row number counts as higher on the board.
                            int topMostRow = 100000;
                            int asCount = chocolateCandidatesOtherTiles[currentOperatedTileData].Count;
                            List<Tile> collectedTopTiles = new List<Tile>();
                            for (int j = 0; j < asCount; j++)
                            {
                                int row = chocolateCandidatesOtherTiles[currentOperatedTileData][j].row;
                                // A smaller row clears the collected tiles, and an equal row adds
                                // to them. For rows 4, 2, 2, 5 this ends with topMostRow 2 and the
                                // two row-2 tiles.
                                if (row < topMostRow)
                                {
                                    topMostRow = chocolateCandidatesOtherTiles[currentOperatedTileData][j].row;
                                    collectedTopTiles.Clear();
                                }

                                if (row == topMostRow)
                                {
                                    collectedTopTiles.Add(chocolateCandidatesOtherTiles[currentOperatedTileData][j]);
                                }
                            }

                            // Never empty here, because hasElse guaranteed at least one candidate.
                            selectedCandidateForChocolate = collectedTopTiles[UnityEngine.Random.Range(0, collectedTopTiles.Count)];
                            chocolateCandidatesOtherTiles[currentOperatedTileData].Remove(selectedCandidateForChocolate);
                        }
                    }
                    else if (hasExplosive)
                    {
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("<color=#AA5500>Chocolate Spawn On Explosive</color>");
                        }

                        selectedCandidateForChocolate = chocolateCandidatesTopSpawnerTiles[currentOperatedTileData][UnityEngine.Random.Range(0, chocolateCandidatesTopSpawnerTiles[currentOperatedTileData].Count)];
                        chocolateCandidatesTopSpawnerTiles[currentOperatedTileData].Remove(selectedCandidateForChocolate);
                    }
                    else
                    {
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("<color=#AA5500>Chocolate Spawn NO NO NO !!!</color>");
                        }
                        selectedCandidateForChocolate = null;
                    }

                    // When nothing was selected, this iteration changes no tile.
                    if (selectedCandidateForChocolate != null)
                    {
                        #region Despawn Old Tile
                        //Remove it from spawning process
                        //so that it doesnt fall again
                        selectedCandidateForChocolate.DespawnTileOnly();
                        #endregion

                        #region Replace Tile To Chocolate
                        //Spawn chocolate
                        var newChocolateTile = selectedCandidateForChocolate.ChangeToTile(currentOperatedTileData);
                        newChocolateTile.tileFrameAnimator.Idle2();
                        #endregion
                    }
                }
            }
        }

        // Cleared whether or not spreading ran, so the next turn's check only sees chocolates
        // destroyed after this point.
        chocolateDestroyed = false;
        finishSpecial = true;
    }
}
