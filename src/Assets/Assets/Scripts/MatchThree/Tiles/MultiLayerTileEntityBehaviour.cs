/*
 * A tile that takes several hits. SetTileData loads Hp from the entity data. Each hit that finds
 * no decoration lowers Hp by 1, fires the object-despawned and Hp-changed signals, and swaps the
 * sprite for the new Hp. At zero, base.Despawn runs and OnCompleteDespawnEvent fires; otherwise
 * OnDespawnEvent fires. The explosion prefab also depends on the current Hp.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

public class MultiLayerTileEntityBehaviour : Tile {
    [HideInInspector]
    public UnityEngine.Events.UnityEvent OnCompleteDespawnEvent;
    public int Hp { get; private set; }

    public MultiLayerTileData MultiLayerTileData {
        get {
            if (tileData != null) {
                return ((MultiLayerTileData)tileData);
            }

            return null;
        }
    }

    public MultiLayerTileEntityData MultiLayerTileEntityData
    {
        get
        {
            // No null check: the cast throws if the entity data is of another type.
            return (MultiLayerTileEntityData)entityBehaviourData;
        }
    }

    [Inject]
    private TileHpChangedSignal tileHpChangedSignal;

    public override GameObject ExplosionEffectPrefab {
        get {
            if (this.MultiLayerTileData != null)
                return this.MultiLayerTileData.GetExplosionPrefabForHp (Hp);
            return null;
        }
    }

    void RefreshSprite () {
        // At Hp zero or below, the sprite is cleared.
        if (Hp > 0)
            SetSprite (MultiLayerTileData.GetSpriteForHp (Hp));
        else
            SetSprite (null);
    }

    public override void SetTileData (TileData tileData, bool spriteOnly = false)
    {
        base.SetTileData (tileData, spriteOnly);
        Hp = MultiLayerTileEntityData.Hp;
        // A change of 0 reports the starting Hp.
        tileHpChangedSignal.Fire (this, Hp, 0);
        RefreshSprite ();
    }

    public override void Despawn (TileEntityData despawner, bool selfOnly, bool force = false, bool disappear = true, NeighbourDirection matchDirection = NeighbourDirection.SELF, Tile swapPair = null) {
        if (HasDecoration ()) {
            RemoveDecoration (despawner);
        } else {
            matchThreeObjectDespawnedSignal.Fire (tileData);
            // Example: Hp 3 survives two hits; the third brings it to 0 and runs base.Despawn,
            // which gets neither matchDirection nor swapPair.
            Hp -= 1;
            tileHpChangedSignal.Fire (this, Hp, -1);
            RefreshSprite ();

            if (Hp <= 0) {
                base.Despawn (despawner, selfOnly, force, disappear);
                OnCompleteDespawnEvent.Invoke ();
            }else {
                OnDespawnEvent.Invoke ();
            }
        }
    }

    protected override void FireDespawnSignal ()
    {
        // Replaces the base despawn signal entirely: the goal object is respawned at this
        // transform and the tile-despawned signal is fired.
        _goalObjectPool.Respawn (this.transform, tileData);
        _tileDespawnedSignal.Fire (tileData);
    }
}
