/*
 * A despawn only strips decorations: hitting an undecorated tile does nothing, and base.Despawn
 * runs, with every argument passed through, only when a hit removes the last decoration.
 */
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class ProducedTile : Tile {
    public override void Despawn (TileEntityData despawner, bool selfOnly, bool force = false, bool disappear = true, NeighbourDirection matchDirection = NeighbourDirection.SELF, Tile swapPair = null) {
        if (HasDecoration ()) {
            RemoveDecoration (despawner);

            if(!HasDecoration ()){
                base.Despawn (despawner, selfOnly, force, disappear, matchDirection, swapPair);
            }
        }
    }
}
