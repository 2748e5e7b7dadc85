/*
 * Moves Hoppler specials between board tiles whose entity data matches the hoppler's
 * layeredCakeTileData. Initialize groups the hopplers from the board pool by that data and records
 * every board tile whose entity data is one of those keys as a destination. It then subscribes to
 * despawn signals, which drop dead hopplers and destroyed destinations, and registers for end
 * turns. OnSpecialEndTurn starts MoveHopplers. That coroutine gives each hoppler a random free
 * destination other than its current one, then waits frame by frame until none is flying before it
 * sets finishSpecial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HopplerController : System.IDisposable, ISpecialEndTurn
{
    [Zenject.Inject]
    private MatchThreeBoard board;
    [Zenject.Inject]
    private BoardPool boardPool;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.MatchThreeSignal.EntityDespawnedSignal entityDespawnedSignal;
    [Zenject.Inject]
    private Fentaza.Dreamscapes.MatchThreeSignal.TileDespawnedSignal tileDespawnedSignal;
    [Zenject.Inject]
    private CoroutineManager coroutineManager;

    /// <summary>
    /// Keyed by layered cake tile data. RemoveHoppler deletes a key when its list empties, so no
    /// list stays empty.
    /// </summary>
    private Dictionary<AbstractAssetData, List<Hoppler>> hopplers;
    /// <summary>
    /// Filled once in Initialize; afterwards it only shrinks as tiles despawn.
    /// </summary>
    private List<Tile> tileDestinations;

    public HopplerController()
    {
    }

    #region IInitializable Implementation
    public void Initialize()
    {

        hopplers = new Dictionary<AbstractAssetData, List<Hoppler>>();
        tileDestinations = new List<Tile>();

        boardPool.ExecuteActionOnAllSpecials(
            (obj =>
            {
                if (obj is Hoppler)
                {
                    AddHoppler((Hoppler)obj);
                }
            })
        );

        board.ExecuteActionOnAllTile(
            (tile =>
            {
                // This must run after the hopplers are gathered, because a tile becomes a
                // destination only if its entity data is already a key.
                if (hopplers.ContainsKey(tile.entityBehaviourData.entityData))
                {
                    tileDestinations.Add(tile);
                }
            })
        );

        entityDespawnedSignal.Listen(HandleEntityDespawned);
        tileDespawnedSignal.Listen(HandleTileDespawned);

        // Registration happens even with no hopplers; MoveHopplers then skips straight to setting
        // finishSpecial.
        boardPool.AddSpecialEndTurn(this);
    }
    #endregion

    #region IDisposable Implementation
    public void Dispose()
    {
        entityDespawnedSignal.Unlisten(HandleEntityDespawned);
        tileDespawnedSignal.Unlisten(HandleTileDespawned);
        boardPool.RemoveSpecialEndTurn(this);
    }
    #endregion

    public bool finishSpecial { get; set; }

    public int endTurnOrder
    {
        get { return SpecialEndTurnSortOrder.END_TURN_ORDER_HOPPLER; }
    }

    public void OnSpecialEndTurn()
    {
        finishSpecial = false;
        // finishSpecial becomes true only when MoveHopplers reaches its end.
        coroutineManager.StartCoroutine(MoveHopplers());
    }

    #region Handlers
    private void HandleEntityDespawned(EntityBehaviour obj)
    {
        if (obj is Hoppler)
        {
            RemoveHoppler((Hoppler)obj);
        }
    }

    private void HandleTileDespawned(Tile tile, Fentaza.Dreamscapes.TileEntityData tileEntityData)
    {
        if (tileDestinations.Count > 0)
        {
            if (tileDestinations.Contains(tile))
            {
                tileDestinations.Remove(tile);
            }
        }
    }
    #endregion

    #region Methods
    private void AddHoppler(Hoppler newHoppler)
    {
        if (newHoppler == null)
        {
            return;
        }

        // A hoppler without layeredCakeTileData is not tracked and never moves.
        if (newHoppler.layeredCakeTileData != null)
        {
            if (!hopplers.ContainsKey(newHoppler.layeredCakeTileData))
            {
                hopplers.Add(newHoppler.layeredCakeTileData, new List<Hoppler>());
            }

            if (!hopplers[newHoppler.layeredCakeTileData].Contains(newHoppler))
            {
                hopplers[newHoppler.layeredCakeTileData].Add(newHoppler);
            }
        }
    }

    private void RemoveHoppler(Hoppler hopplerObject)
    {
        if (hopplerObject == null)
        {
            return;
        }

        if (hopplerObject.layeredCakeTileData != null)
        {
            if (!hopplers.ContainsKey(hopplerObject.layeredCakeTileData))
            {
                return;
            }

            if (hopplers[hopplerObject.layeredCakeTileData].Contains(hopplerObject))
            {
                // The board pool's special entry is removed only for a hoppler this controller
                // tracks.
                boardPool.RemoveSpecialTile(hopplerObject);
                hopplers[hopplerObject.layeredCakeTileData].Remove(hopplerObject);

                // Dropping the empty group keeps the hopplers.Count check in MoveHopplers
                // meaningful.
                if (hopplers[hopplerObject.layeredCakeTileData].Count <= 0)
                {
                    hopplers.Remove(hopplerObject.layeredCakeTileData);
                }
            }
        }
    }

    private IEnumerator MoveHopplers()
    {
        if (hopplers.Count > 0)
        {
            // Free destinations, rebuilt on every end turn and grouped by entity data.
            Dictionary<AbstractAssetData, List<Tile>> spots = new Dictionary<AbstractAssetData, List<Tile>>();

            for (int i = 0; i < tileDestinations.Count; i++)
            {
                var tile = tileDestinations[i];
                if (tile != null)
                {
                    // Tiles with a decoration are not offered this turn.
                    var isAvailable = !tile.HasDecoration();
                    if (isAvailable && hopplers.ContainsKey(tile.entityBehaviourData.entityData))
                    {
                        if (!spots.ContainsKey(tile.entityBehaviourData.entityData))
                        {
                            spots.Add(tile.entityBehaviourData.entityData, new List<Tile>());
                        }

                        spots[tile.entityBehaviourData.entityData].Add(tile);
                    }
                }
            }

            foreach (var item in hopplers)
            {
                if (!spots.ContainsKey(item.Key))
                {
                    continue;
                }

                var hopplerCount = item.Value.Count;
                for (int i = 0; i < hopplerCount; i++)
                {
                    // Once a group's spots are used up, its remaining hopplers stay where they
                    // are.
                    if (!spots.ContainsKey(item.Key))
                    {
                        break;
                    }

                    // A copy is used so that excluding this hoppler's current cake does not remove
                    // that tile for other hopplers in the group.
                    List<Tile> candidates = new List<Tile>(spots[item.Key]);
                    if (item.Value[i].currentLayeredCake != null)
                    {
                        candidates.Remove(item.Value[i].currentLayeredCake);
                    }

                    if (candidates.Count > 0)
                    {
                        var tile = candidates[Random.Range(0, candidates.Count)];
                        if (tile != null)
                        {
                            item.Value[i].MoveToCake(tile);

                            // The claimed tile is removed, so two hopplers of the same group never
                            // pick the same tile in one turn.
                            spots[item.Key].Remove(tile);
                            if (spots[item.Key].Count <= 0)
                            {
                                spots.Remove(item.Key);
                            }
                        }
                    }
                }
            }

            bool flyingHopplerExist = false;
            // Polls once per frame with yield return null, and waits at least one frame even when
            // nothing is flying.
            do
            {
                flyingHopplerExist = false;
                foreach (var hoppler in hopplers)
                {
                    var count = hoppler.Value.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (hoppler.Value[i].isFlying)
                        {
                            flyingHopplerExist = true;
                            break;
                        }
                    }

                    if (flyingHopplerExist)
                    {
                        break;
                    }
                }

                yield return null;
            } while (flyingHopplerExist);
        }

        finishSpecial = true;
    }
    #endregion
}
