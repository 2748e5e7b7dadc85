/*
 * A match-three tile whose colour lives in its behaviour data. That behaviour data is cast to
 * ColoredTileEntityData, which holds the chosen colour, and its entityData is cast to
 * ColoredTileData, which supplies per-colour frame animators. SetTileData and SetTileEntityData
 * write this state, then RefreshColorTile shows it through either the sprite renderer or the frame
 * animator. On despawn the tile respawns a goal object and fires two signals, and IsInGoal matches
 * goals against its ColoredTileData.
 */
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;


public class ColoredBaseTile : Tile
{
    /// <summary>
    /// Returns the chosen colour rather than the ColoredTileData, and null when no behaviour data
    /// is set.
    /// </summary>
    public override TileData tileData
    {
        get 
        {
            if (ColoredTileEntityData != null)
                return ColoredTileEntityData.tileColor;
            return null;
        }
    }

    public ColoredTileData ColoredTileData
    {
        get 
        {
            if (this.entityBehaviourData != null)
                return (ColoredTileData)this.entityBehaviourData.entityData;
            return null;
        }
    }

    public ColoredTileEntityData ColoredTileEntityData
    {
        get 
        {
            if (this.entityBehaviourData != null)
                return (ColoredTileEntityData)entityBehaviourData;
            return null;
        }
    }

    public override void SetTileData (TileData tileData, bool spriteOnly = false) {
        if (!spriteOnly) {
            // A ColoredTileData replaces the tile's type, while any other TileData is treated as a
            // colour and stored through SetColorTile.
            if (tileData is ColoredTileData) {
                this.entityBehaviourData.entityData = tileData;
            } else {
                SetColorTile (tileData);
            }

            immortal = tileData.immortal;

            if (IsUseFrame ()) {
                this.tileFrameAnimator.SetRuntimeAnimator (this.ColoredTileData.GetFrameAnimatorForColor (this.ColoredTileEntityData.tileColor));
                RefreshColorTile ();
            }
        }
    }

    public void SetColorTile (TileData tileData) {
        this.ColoredTileEntityData.tileColor = tileData;
        RefreshColorTile ();
    }

    public override void SetTileEntityData (EntityBehaviourData enData, bool spriteOnly = false) {
        if (!spriteOnly) {
            SetEntityData (enData);

            if (IsUseFrame ()) {
                this.tileFrameAnimator.SetRuntimeAnimator (((ColoredTileData)enData.entityData).frameAnimator);
            }

            // A tile with no colour gets a random matchable one from the level data, so
            // RefreshColorTile has something to draw.
            if (this.ColoredTileEntityData.tileColor == null) {
                this.ColoredTileEntityData.tileColor = _matchThreeSetting.levelData.GetRandomMatchableTileData ();
            }
        }

        // This runs even when spriteOnly is true, but the refresh reads the tile's current
        // behaviour data, not enData.
        if (enData != null)
            RefreshColorTile ();
    }

    protected void RefreshColorTile () {
        if (this.ColoredTileEntityData.tileColor != null) {
            SetSprite (this.ColoredTileEntityData.Sprite);

            // Frame mode hides the sprite renderer and draws through the animator for the current
            // colour.
            if (IsUseFrame ()) {
                SetSpriteRendererEnabled (false);
                tileFrameAnimator.SetRenderer (true);
                tileFrameAnimator.SetRuntimeAnimator (this.ColoredTileData.GetFrameAnimatorForColor (this.ColoredTileEntityData.tileColor));
            } else {
                SetSpriteRendererEnabled (true);
            }
        }
    }

    protected override void FireDespawnSignal () {
        _goalObjectPool.Respawn (this.transform, entityBehaviourData.entityData);
        _tileDespawnedSignal.Fire (entityBehaviourData.entityData);
        matchThreeObjectDespawnedSignal.Fire (entityBehaviourData.entityData);
    }

    #region Goal
    public override bool IsInGoal (List<GoalProgress> progress) {
        for (int i = 0, iend = progress.Count; i < iend; i++) {
            // Comparing against ColoredTileData rather than the colour means a goal matches this
            // tile type whatever its colour.
            if (progress[i].goal.dataTarget.Equals (this.ColoredTileData))
                return true;
        }

        return false;
    }
    #endregion
}
