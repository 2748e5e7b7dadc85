/*
 * Explosive tile that clears a stripe, drawn as a vertical or horizontal staff sprite. Init builds
 * fresh entity data and passes it to SetTileEntityData, which stores it, gives it a random
 * matchable colour if it has none, copies its stripe direction and calls Refresh to switch the
 * staff sprites. The direction can also be set directly, at random, reversed or taken from a smart
 * bomb match. GetBaseBombRadius spawns a pooled stripe bomb controller from the explosive prefab
 * at the tile's position.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

public class StripeExplosiveTile : ExplosiveTile {
    [Inject]
    private MatchThreeSpecialSetting _specialSetting;

    public GridTile stripeAreaGrid;

    public SpriteRenderer hStaffSpriteRenderer;

    public SpriteRenderer vStaffSpriteRenderer;

    private StripeDirection stripeDirection;

    public override bool IsExplosive { get { return true; } }

    /// <summary>
    /// Null when no explosive data is set; the explicit cast throws if the data is some other type.
    /// </summary>
    public StripeExplosiveEntityData StripeExplosiveEntityData {
        get {
            if (ExplosiveEntityData != null) {
                return (StripeExplosiveEntityData)ExplosiveEntityData;
            }
            return null;
        }
    }
    public StripeDirection StripeDirection {
        get {
            return stripeDirection;
        }
        set {
            this.stripeDirection = value;
        }
    }

    /// <summary>
    /// isExploded is reset after the data and idle effect are set, so a tile set up through Init
    /// starts not exploded.
    /// </summary>
    public override Tile Init(TileData td) {
        InitBool();
        StripeExplosiveEntityData enData = new StripeExplosiveEntityData(td);
        enData.Init(td);
        SetTileEntityData(enData);

        SpawnExplosiveIdleEffect();
        this.isExploded = false;
        return this;
    }

    /// <summary>
    /// With spriteOnly true, the stored data, colour and direction stay as they are; only the idle
    /// effect and, for non-null data, Refresh run.
    /// </summary>
    public override void SetTileEntityData(EntityBehaviourData enData, bool spriteOnly = false) {
        if (!spriteOnly) {
            SetEntityData(enData);
            // Only a tile without a colour gets a random matchable one, and the frame animator is
            // chosen only then: per colour when the explosive data requires a colour, else the
            // shared frame animator.
            if (ExplosiveEntityData.tileColor == null) {
                ExplosiveEntityData.tileColor = _matchThreeSetting.levelData.GetRandomMatchableTileData();

                if (IsUseFrame()) {
                    if (ExplosiveData.requireColor) {
                        tileFrameAnimator.SetRuntimeAnimator(((ExplosiveData)enData.entityData).GetFrameAnimatorForColor(ExplosiveEntityData.tileColor));
                    }
                    else {
                        tileFrameAnimator.SetRuntimeAnimator(((ExplosiveData)enData.entityData).frameAnimator);

                    }
                }

            }
            // The direction follows the data each time new data is set; SetDirection changes only
            // the field, not the data.
            if (StripeExplosiveEntityData != null) {
                StripeDirection = StripeExplosiveEntityData.stripeDirection;
            }

        }
        SpawnExplosiveIdleEffect();
        if (enData != null) {
            Refresh();
        }

    }

    private void Refresh() {
        RefreshColorTile();
        // Any other direction value leaves both staff sprites as they were.
        if (StripeDirection == StripeDirection.VERTICAL) {
            vStaffSpriteRenderer.gameObject.SetActive(true);
            hStaffSpriteRenderer.gameObject.SetActive(false);
        }
        else if (StripeDirection == StripeDirection.HORIZONTAL) {
            vStaffSpriteRenderer.gameObject.SetActive(false);
            hStaffSpriteRenderer.gameObject.SetActive(true);
        }
    }


    public override void Despawn(TileEntityData despawner, bool selfOnly, bool force = false, bool disappear = true, NeighbourDirection matchDirection = NeighbourDirection.SELF, Tile swapPair = null) {
        base.Despawn(despawner, selfOnly, force, disappear, matchDirection, swapPair);
    }

    public void SetStripeAreaGrid(GridTile grid) {
        this.stripeAreaGrid = grid;
    }

    /// <summary>
    /// The target grid is always replaced with null before it reaches the base explosion.
    /// </summary>
    public override void Explode(TileEntityData despawner, Tile swapPair, GridTile targetGrid) {
        base.Explode(despawner, swapPair, null);
    }

    /// <summary>
    /// The returned list holds one controller spawned at this tile.
    /// </summary>
    public override List<ExplosionRadius> GetBaseBombRadius() {
        List<ExplosionRadius> list = new List<ExplosionRadius>();
        Vector3 dir = Vector3.up;
        Vector3 dir2 = Vector3.down;
        if (this.StripeDirection == StripeDirection.HORIZONTAL) {
            dir = Vector3.left;
            dir2 = Vector3.right;
        }

        StripeBombController st1 = SummonStripeRadius(dir, false);
        list.Add(st1);
        return list;
    }

    /// <summary>
    /// ReInit runs on each controller fetched from the pool before it is returned.
    /// </summary>
    public StripeBombController SummonStripeRadius(Vector3 dir, bool explodeDirectly = true) {
        StripeBombController stripeRadius = _dynamicPoolManager.SpawnObject(this.ExplosiveData.explosiveRadiusPrefab, this.transform.position).GetComponent<StripeBombController>();
        stripeRadius.ReInit();
        return stripeRadius;
    }

    public void SetDirection(StripeDirection dir) {
        this.StripeDirection = dir;
        Refresh();
    }

    public void ReRandomDirection() {
        // Integer Range(1, 101) yields 1 to 100, so 1 to 50 (half the values) gives vertical and
        // 51 to 100 horizontal.
        int rand = Random.Range(1, 101);
        if (rand <= 50) {
            this.SetDirection(StripeDirection.VERTICAL);
        }
        else {
            this.SetDirection(StripeDirection.HORIZONTAL);
        }
    }

    /// <summary>
    /// The stripe runs across the smart bomb's match: a horizontal match gives a vertical stripe
    /// and the other way round, and the colour comes from the chosen tile. A null bomb changes
    /// nothing.
    /// </summary>
    public void SetDirection(SmartBomb sb) {
        if (sb != null) {
            SetColorTile(sb.chosenTile.tileData);
            if (sb.matchDirection == MatchDirection.HORIZONTAL) {
                this.StripeDirection = StripeDirection.VERTICAL;
            }
            else if (sb.matchDirection == MatchDirection.VERTICAL) {
                this.StripeDirection = StripeDirection.HORIZONTAL;
            }
            Refresh();
        }
    }


    /// <summary>
    /// The staffs share the frame's sorting index when a frame is used, else the sprite's, and
    /// decorations sit one above; for example, index 5 puts the staffs at 5 and decorations at 6.
    /// </summary>
    protected override void ReadjustDecorationsSortingIndex() {
        int listCount = tileDecorations.Count;

        int tmpIndex = GetSpriteRendererSortingIndex();
        if (IsUseFrame()) {
            tmpIndex = tileFrameAnimator.GetSortingIndex();

        }
        vStaffSpriteRenderer.sortingOrder = tmpIndex;
        hStaffSpriteRenderer.sortingOrder = tmpIndex;

        for (int i = 0; i < listCount; i++) {
            tileDecorations[i].SetSortingLayer(tmpIndex + 1);
        }
    }

    public override void RefreshDecoration() {
        base.RefreshDecoration();
        if (tileDecorations.Count > 0) {
            int lastIndex = tileDecorations.Count - 1;
            bool spriteVisible = true;
            // Any decoration with hideTile hides both staffs; the search runs from the last
            // decoration and stops at the first match.
            for (int i = lastIndex; i >= 0; i--) {
                if (tileDecorations[i].tileDecorationData.hideTile) {
                    spriteVisible = false;
                    break;
                }
            }
            if (spriteVisible == false) {
                vStaffSpriteRenderer.gameObject.SetActive(false);
                hStaffSpriteRenderer.gameObject.SetActive(false);
            }
            else {
                // Otherwise Refresh restores the staff that matches the direction; with no
                // decorations the staffs are left untouched here.
                Refresh();
            }
        }
    }


    /// <summary>
    /// Flips the given direction, not the current one; for example, passing HORIZONTAL sets
    /// VERTICAL. Other values change nothing.
    /// </summary>
    public void ReverseDirection(StripeDirection stripeDirection) {
        if (stripeDirection == StripeDirection.HORIZONTAL) {
            SetDirection(StripeDirection.VERTICAL);
        }
        else if (stripeDirection == StripeDirection.VERTICAL) {
            SetDirection(StripeDirection.HORIZONTAL);
        }



    }

}
