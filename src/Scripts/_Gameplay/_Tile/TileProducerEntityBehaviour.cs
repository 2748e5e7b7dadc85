/*
 * A match-three tile that acts as a producer: it has hit points, loses one per hit, and may hold a
 * product shown by a second sprite. Every instance registers itself in static lists keyed by its
 * TileData, shared by all producers on the board. When the last producer of a kind that the level
 * grid contains has started, random-fill producers are filled until the goal for the produced tile
 * can be met. When a producer is destroyed, a filled one also reports its product to the goal pool
 * and signals. Init resets the shared static state.
 */
using System;
using System.Collections.Generic;
using TinyCore.UnityEditor;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using Zenject;

public class TileProducerEntityBehaviour : Tile
{
    public TileProducerEntityBehaviour() : base()
    {
    }

    [Inject]
    private BookKeepingMatchThreeData bookKeepingMatchThreeData;

    [Inject]
    TileHpChangedSignal tileHpChangedSignal;

    public static bool shouldFill;
    /// <summary>
    /// Number of board cells holding each producer TileData, counted once by the first producer of
    /// that kind to start.
    /// </summary>
    public static Dictionary<TileData, int> expectedProducerCount = new Dictionary<TileData, int>();
    public static Dictionary<TileData, List<TileProducerEntityBehaviour>> allProducers;

    Goal targetedGoal;

    public SpriteRenderer producedSprite;

    [HideInInspector]
    public UnityEvent OnCompleteDespawnEvent;

    /// <summary>
    /// allProducers may still be null here because it is only created lazily in Start.
    /// </summary>
    public static void Init()
    {
        shouldFill = false;
        expectedProducerCount.Clear();
        if (allProducers != null)
        {
            allProducers.Clear();
        }
    }

    public TileProducerData TileProducerData
    {
        get
        {
            if (tileData != null)
            {
                return tileData as TileProducerData;
            }
            return null;
        }
    }

    public TileProducerEntityData TileProducerEntityData
    {
        get
        {
            if (entityBehaviourData != null)
            {
                return entityBehaviourData as TileProducerEntityData;
            }
            return null;
        }
    }

    public int Hp { get; private set; }

    public bool isFilled { get; private set; }

    public bool useTileDataSprite = true;

    public override GameObject ExplosionEffectPrefab
    {
        get
        {
            if (TileProducerData != null)
            {
                return TileProducerData.GetExplosionPrefabForHp(Hp);
            }
            return null;
        }
    }

    void Start()
    {
        isFilled = false;

        if (allProducers == null)
        {
            allProducers = new Dictionary<TileData, List<TileProducerEntityBehaviour>>();
        }

        // Only the first producer of a kind scans the grid; for example, three matching cells give
        // an expected count of 3, and random filling runs when the third instance registers.
        if (!allProducers.ContainsKey(tileData))
        {
            expectedProducerCount[tileData] = 0;
            for (int i = 0; i < _matchThreeSetting.Column; i++)
            {
                for (int j = 0; j < _matchThreeSetting.Row; j++)
                {
                    var tileDataPair = _matchThreeSetting.levelData.TilePropertiesArray[i, j];
                    if (tileDataPair.TileData.Equals(TileProducerData))
                    {
                        expectedProducerCount[tileData]++;
                    }
                }
            }

            shouldFill = true;
        }

        // A separate check is needed because the counting block above does not create the list.
        if (!allProducers.ContainsKey(tileData))
        {
            allProducers.Add(tileData, new List<TileProducerEntityBehaviour>());
        }

        allProducers[tileData].Add(this);

        // FILLED and UNFILLED are fixed here, while RANDOM producers stay unfilled until
        // RandomFillProducer decides.
        if (TileProducerEntityData != null)
        {
            if (TileProducerEntityData.fillType == TileProducerEntityData.ProducerFillType.FILLED)
            {
                SetFilled(true);
            }
            else if (TileProducerEntityData.fillType == TileProducerEntityData.ProducerFillType.UNFILLED)
            {
                SetFilled(false);
            }
        }

        RefreshSprite();

        // Equality holds only when the final expected producer registers, so random filling
        // happens once per kind.
        if (allProducers[tileData].Count == expectedProducerCount[tileData])
        {
            RandomFillProducer();
        }
    }

    /// <summary>
    /// Removes this producer from the registry, and drops the whole key once its list is empty.
    /// </summary>
    void OnObjectDespawned()
    {
        if (tileData != null && allProducers.ContainsKey(tileData))
        {
            allProducers[tileData].Remove(this);

            if (allProducers[tileData].Count == 0)
            {
                allProducers.Remove(tileData);
            }

            if (allProducers.Count == 0)
            {
                allProducers.Clear();
            }
        }
    }

    void SetFilled(bool filled)
    {
        isFilled = filled;
        RefreshSprite();
    }

    /// <summary>
    /// Picks the sprite for the current Hp, or clears it at zero Hp; the product sprite is visible
    /// only while filled.
    /// </summary>
    void RefreshSprite()
    {
        if (Hp > 0)
        {
            SetSprite(TileProducerData.GetSpriteForHp(Hp));
        }
        else
        {
            SetSprite(null);
        }

        producedSprite.enabled = isFilled;
    }

    /// <summary>
    /// Fills just enough RANDOM producers to meet the goal target. Example: target 5, two already
    /// filled, four random ones: left is 3, so three distinct random producers are filled, each
    /// removed from the pool after being picked. If too few random producers exist, it only logs
    /// and fills none; a left count of zero or less fills nothing.
    /// </summary>
    void RandomFillProducer()
    {
        targetedGoal = bookKeepingMatchThreeData.GetGoal(TileProducerData.tileToBeProduced);

        if (targetedGoal != null)
        {
            var totalTileProduced = GetFilledProducerCount(tileData);

            List<TileProducerEntityBehaviour> sameDataProducers = allProducers[tileData];
            var randomProducers = sameDataProducers.FindAll((x) => x.TileProducerEntityData.fillType == TileProducerEntityData.ProducerFillType.RANDOM);

            var leftRandomTileProduct = targetedGoal.target - totalTileProduced;
            if (randomProducers.Count > 0)
            {
                if (randomProducers.Count >= leftRandomTileProduct)
                {
                    for (int i = 0; i < leftRandomTileProduct; i++)
                    {
                        var idx = UnityEngine.Random.Range(0, randomProducers.Count);
                        randomProducers[idx].SetFilled(true);
                        randomProducers.RemoveAt(idx);
                    }
                }
                else
                {
                    Debug.Log("More Random Fill Tile Producer Needed. Level Not Valid");
                }
            }
        }
    }

    /// <summary>
    /// Counts filled producers among those registered for the given TileData, or 0 when none are
    /// registered.
    /// </summary>
    static int GetFilledProducerCount(TileData td)
    {
        if (allProducers.ContainsKey(td))
        {
            List<TileProducerEntityBehaviour> sameDataProducers = allProducers[td];
            var filledProducers = sameDataProducers.FindAll((x) => x.isFilled);

            return filledProducers.Count;
        }

        return 0;
    }

    /// <summary>
    /// Resets Hp from the entity data and fires the Hp signal with a change of 0, so listeners see
    /// the starting value.
    /// </summary>
    public override void SetTileData(TileData tileData, bool spriteOnly = false)
    {
        base.SetTileData(tileData, spriteOnly);

        if (useTileDataSprite)
        {
            producedSprite.sprite = TileProducerEntityData.TileProducerData.tileToBeProduced.Sprite;
        }

        Hp = TileProducerEntityData.Hp;
        tileHpChangedSignal.Fire(this, Hp, 0);
        RefreshSprite();
    }

    protected override void ReadjustDecorationsSortingIndex()
    {
        base.ReadjustDecorationsSortingIndex();
        // One above the tile's own renderer, so the product draws on top of the producer.
        producedSprite.sortingOrder = GetSpriteRendererSortingIndex() + 1;
    }

    /// <summary>
    /// A decoration absorbs the hit first. Otherwise each hit lowers Hp by one and fires the Hp and
    /// despawn signals. At zero Hp the tile unregisters, fully despawns as SELF with no swap pair,
    /// and raises the complete event. Above zero it only raises the partial despawn event.
    /// </summary>
    public override void Despawn(TileEntityData despawner, bool selfOnly, bool force = false, bool disappear = true, NeighbourDirection matchDirection = NeighbourDirection.SELF, Tile swapPair = null)
    {
        if (HasDecoration())
        {
            RemoveDecoration(despawner);
        }
        else
        {
            Hp--;
            tileHpChangedSignal.Fire(this, Hp, -1);
            RefreshSprite();
            matchThreeObjectDespawnedSignal.Fire(tileData);

            if (Hp <= 0)
            {
                OnObjectDespawned();
                base.Despawn(despawner, selfOnly, force, disappear, NeighbourDirection.SELF, null);
                OnCompleteDespawnEvent.Invoke();
            }
            else
            {
                OnDespawnEvent.Invoke();
            }
        }
    }

    protected override void FireDespawnSignal()
    {
        _goalObjectPool.Respawn(transform, tileData, null);
        _tileDespawnedSignal.Fire(tileData);

        // The product is reported only when it differs from the producer's own data, so the same
        // goal object is not counted twice.
        if (isFilled && !tileData.Equals(TileProducerData.tileToBeProduced))
        {
            _goalObjectPool.Respawn(transform, TileProducerData.tileToBeProduced, null);
            _tileDespawnedSignal.Fire(TileProducerData.tileToBeProduced);
            matchThreeObjectDespawnedSignal.Fire(TileProducerData.tileToBeProduced);
        }
    }

    /// <summary>
    /// True when any goal targets either the producer's own data or the tile it produces.
    /// </summary>
    public override bool IsInGoal(List<GoalProgress> progress)
    {
        for (int i = progress.Count, j = 0; j < i; j++)
        {
            if (progress[j].goal.dataTarget.Equals(tileData)
             || (progress[j].goal.dataTarget.Equals(TileProducerData.tileToBeProduced)))
             {
                return true;
             }
        }

        return false;
     }
}
