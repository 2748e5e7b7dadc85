/*
 * A tile cleared by a list of SingleColorTile pieces. A decoration absorbs a hit first. Otherwise
 * a hit removes one piece whose expected tile data equals the despawner's data, with the piece
 * optionally chosen by match direction. When the list empties, OnZeroHp performs the real despawn
 * through base.Despawn. GetImportantTargetGrid returns null, so this tile never offers itself as a
 * target.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentaza.Dreamscapes;
using Zenject;
using System;

public class ColoredTile : Tile {
    [Header ("Color Tile Properties")]
    public bool checkDirection;
    public List<SingleColorTile> colorTiles;

    public override void SetEntityData(EntityBehaviourData en){
        base.SetEntityData (en);
    }

    public override void SetTileData (TileData tileData, bool spriteOnly = false) {
        base.SetTileData (tileData, spriteOnly);
    }

    public override void Despawn (TileEntityData despawner, bool selfOnly, bool force = false, bool disappear = true, NeighbourDirection matchDirection = NeighbourDirection.SELF, Tile swapPair = null) {
        if (HasDecoration ()) {
            RemoveDecoration (despawner);
        } else {
            // A hit with no despawner, or one that arrives after every piece is gone, does
            // nothing.
            if (colorTiles.Count > 0 && despawner != null) {
                var accepted = true;
                SingleColorTile colorTile = null;

                // With checkDirection, the piece is looked up by matchDirection. If no piece
                // expects that direction, the hit is ignored; if one does but its tile data
                // differs from the despawner's, the method returns without removing anything.
                if (checkDirection) {
                    colorTile = colorTiles.Find (delegate (SingleColorTile x) {
                        return x.expectedMatchDirection == matchDirection;
                    });

                    if (colorTile == null)
                        accepted = false;
                }

                if (accepted) {
                    if (colorTile == null) {
                        // Without checkDirection, the first piece whose expected data equals the
                        // despawner's is taken; if none matches, nothing changes.
                        colorTile = colorTiles.Find (delegate (SingleColorTile x) {
                            return x.expectedTileData.Equals (despawner.TileData);
                        });
                    } else if (!colorTile.expectedTileData.Equals (despawner.TileData)) {
                        return;
                    }

                    if (colorTile != null) {
                        colorTiles.Remove (colorTile);
                        colorTile.Despawn ();

                        // Example: with three pieces, the third matching hit empties the list and
                        // triggers OnZeroHp.
                        if (colorTiles.Count == 0) {
                            OnZeroHp ();
                        }
                    }
                }
            }
        }
    }

    protected override void ReadjustDecorationsSortingIndex()
    {
        base.ReadjustDecorationsSortingIndex ();

        int sortingIndex = GetSpriteRendererSortingIndex () + 1;

        if (IsUseFrame ()) {
            sortingIndex = tileFrameAnimator.GetSortingIndex() + 1;
        }

        // All pieces share one sorting order, one above the sprite or the frame animator.
        for (int i = 0, iend = colorTiles.Count; i < iend; i++) {            
            colorTiles [i].SetSortingOrder (sortingIndex);
        }
    }

    protected virtual void OnZeroHp () {
        // Passes a null despawner with selfOnly and force both true to the base Tile.Despawn,
        // which skips this override's piece logic.
        base.Despawn (null, true, true);
    }

    public override GridTile GetImportantTargetGrid (List<GridTile> excludedGrids) {
        return null;
    }
}
