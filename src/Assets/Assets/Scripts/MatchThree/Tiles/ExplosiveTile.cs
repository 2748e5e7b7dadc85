/*
 * A bomb tile. Its ExplosiveTileEntityData carries ExplosiveData and an optional tileColor; when
 * requireColor is set, the color decides tileData, the frame animator and IsUseFrame. Despawn
 * fires the bomb-despawned analytics signal and calls Explode, which spawns a pooled
 * ExplosionRadius and passes it the tile, target grid and swap pair. isExploded makes both Despawn
 * and Explode run at most once per Init. analytics_bombSource records how the bomb was created and
 * is reset when the game leaves ON_START. GetSwapSolutionAvailable scores this bomb for swap
 * hints.
 */
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using Zenject;

public class ExplosiveTile : Tile {
    /// <summary>
    /// Added to the swap score when a neighbour can pair with this bomb.
    /// </summary>
    private const int bombPriorityValue = 10;

    [Inject]
    protected BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject]
    protected GameStateBeforeSignal gameStateBeforeSignal;
    [Inject]
    private BombSpawnedSignal bombSpawnedSignal;
    [Inject]
    private BombDespawnedSignal bombDespawnedSignal;
    [Inject (Id = "DynamicPoolExplosion")]
    protected DynamicPoolManager _dynamicPoolManager;
    [Inject]
    private BonusCoinSpawnedSignal bonusCoinSpawnSignal;

    /// <summary>
    /// Found among the children in Awake; OnEnable and OnDisable use it without a null check.
    /// </summary>
    protected ExplosionComboSuggester explosionComboSuggester;

    /// <summary>
    /// Created once per instance and reused; SpawnExplosiveIdleEffect does nothing while it exists.
    /// </summary>
    private GameObject idleEffect;

    public AnalyticsConst.BombSource analytics_bombSource = AnalyticsConst.BombSource.BOARD_INITIAL;
    public override bool IsExplosive {
        get {
            return true;
        }
    }

    /// <summary>
    /// With requireColor, the color's tile data stands in for tileData, so comparisons use the
    /// color; otherwise the ExplosiveData itself is returned. Returns null when there is no entity
    /// data.
    /// </summary>
    public override TileData tileData {
        get {
            if (ExplosiveEntityData != null) {
                if (ExplosiveData.requireColor)
                    return ExplosiveEntityData.tileColor;

                return (TileData)entityBehaviourData.entityData;
            }
            return null;
        }
    }

    public ExplosiveTileEntityData ExplosiveEntityData {
        get {
            // The cast throws if the entity data is of another type.
            if (this.entityBehaviourData != null)
                return (ExplosiveTileEntityData)this.entityBehaviourData;
            return null;
        }
    }


    public ExplosiveData ExplosiveData {
        get {
            if (ExplosiveEntityData != null) {
                return ExplosiveEntityData.ExplosiveData;
            }
            return null;
        }
    }

    /// <summary>
    /// Maps the explosive type to an analytics label; any other type, or missing data, falls back
    /// to ARCHER.
    /// </summary>
    public AnalyticsConst.BombType analytics_bombType {
        get {
            if (ExplosiveData != null) {
                switch (ExplosiveData.explosiveType) {
                case ExplosiveType.FLYING:
                    return AnalyticsConst.BombType.ARCHER;
                case ExplosiveType.AREA:
                    return AnalyticsConst.BombType.MUSICIAN;
                case ExplosiveType.STRIPE:
                    return AnalyticsConst.BombType.WIZARD;
                case ExplosiveType.RAINBOW:
                    return AnalyticsConst.BombType.CLOWN;
                }
            }

            return AnalyticsConst.BombType.ARCHER;
        }
    }

    public override GameObject ExplosionEffectPrefab {
        get {
            if (ExplosiveData != null)
                return ExplosiveData.matchExplosionPrefab;

            return null;
        }
    }

    protected override void Awake () {
        base.Awake ();
        explosionComboSuggester = this.GetComponentInChildren<ExplosionComboSuggester>();
    }

    /// <summary>
    /// The combo suggester and the game-state listener both follow the enabled state.
    /// </summary>
    void OnEnable() {
        explosionComboSuggester.enabled = true;

        this.gameStateBeforeSignal.Listen (OnGameStateBeforeChanged);
    }

    void OnDisable() {
        explosionComboSuggester.enabled = false;

        this.gameStateBeforeSignal.Unlisten (OnGameStateBeforeChanged);
    }

    /// <summary>
    /// When the game leaves ON_START, a bomb whose source is not BOARD_INITIAL is relabelled
    /// BOARD_INITIAL and reports a spawn; a bomb already labelled BOARD_INITIAL fires nothing.
    /// </summary>
    void OnGameStateBeforeChanged (GameState oldGameState, GameState newGameState) {
        if (oldGameState == GameState.ON_START) {
            if (analytics_bombSource != AnalyticsConst.BombSource.BOARD_INITIAL) {
                analytics_bombSource = AnalyticsConst.BombSource.BOARD_INITIAL;
                FireBombSpawnedEvent ();
            }
        }
    }

    /// <summary>
    /// SetTileEntityData runs before the rest because it assigns the animator and a random color.
    /// isExploded is then cleared so a reused tile can explode again.
    /// </summary>
    public override Tile Init (TileData td) {
        InitBool();

        var entityBehaviour = new ExplosiveTileEntityData ();
        entityBehaviour.Init (td);

        SetTileEntityData (entityBehaviour);

        isExploded = false;

        SpawnExplosiveIdleEffect ();

        explosionComboSuggester.Init ();

        SetMatchIdleAnimation (false);

        return this;
    }

    public override void SetTileData (TileData tileData, bool spriteOnly = false) {
        if (!spriteOnly) {
            // ExplosiveData replaces the bomb kind and keeps the color; any other tile data is
            // taken as the new color.
            if (tileData is ExplosiveData) {
                this.entityBehaviourData.entityData = tileData;
            } else {
                SetColorTile (tileData);
            }

            // immortal is copied from the incoming data, even when that data is only a color.
            immortal = tileData.immortal;

            if (IsUseFrame ()) {
                if (ExplosiveData.requireColor) {
                    tileFrameAnimator.SetRuntimeAnimator (this.ExplosiveData.GetFrameAnimatorForColor (
                        this.ExplosiveEntityData.tileColor));
                } else {
                    tileFrameAnimator.SetRuntimeAnimator (this.ExplosiveData.frameAnimator);
                }
                RefreshColorTile ();
            }

            SpawnExplosiveIdleEffect ();
        }
    }

    /// <summary>
    /// Does nothing without a color. Frame mode hides the sprite renderer and shows the frame
    /// animator; sprite mode shows the entity's sprite instead.
    /// </summary>
    protected void RefreshColorTile () {
        if (this.ExplosiveEntityData.tileColor != null) {
            if (IsUseFrame ()) {
                SetSpriteRendererEnabled (false);
                tileFrameAnimator.SetRenderer(true);

                if (ExplosiveData.requireColor) {
                    tileFrameAnimator.SetRuntimeAnimator (this.ExplosiveData.GetFrameAnimatorForColor (
                        this.ExplosiveEntityData.tileColor));
                } else {
                    tileFrameAnimator.SetRuntimeAnimator (this.ExplosiveData.frameAnimator);
                }
            } else {
                SetSprite (this.ExplosiveEntityData.Sprite);
                SetSpriteRendererEnabled (true);
            }
        }
    }

    public void SetColorTile (TileData tileData) {
        this.ExplosiveEntityData.tileColor = tileData;
        RefreshColorTile ();
    }

    public override void SetTileEntityData (EntityBehaviourData enData, bool spriteOnly = false) {
        if (!spriteOnly) {
            SetEntityData (enData);

            // SetEntityData runs first, so IsUseFrame and ExplosiveData here already read the new
            // entity data.
            if (IsUseFrame ()) {
                if (ExplosiveData.requireColor) {
                    tileFrameAnimator.SetRuntimeAnimator (((ExplosiveData)enData.entityData).GetFrameAnimatorForColor (
                        this.ExplosiveEntityData.tileColor));
                } else {
                    tileFrameAnimator.SetRuntimeAnimator (((ExplosiveData)enData.entityData).frameAnimator);
                }
            }

            // A random matchable color from the level data is assigned when none is set, so
            // RefreshColorTile below has a color to show.
            if (this.ExplosiveEntityData.tileColor == null) {
                this.ExplosiveEntityData.tileColor = _matchThreeSetting.levelData.GetRandomMatchableTileData ();
            }
        }

        // RefreshColorTile also runs when spriteOnly is true, as long as enData is not null.
        if (enData != null)
            RefreshColorTile ();

        SpawnExplosiveIdleEffect ();
    }

    public override void Despawn (TileEntityData despawner, bool selfOnly, bool force = false, bool disappear = true, NeighbourDirection matchDirection = NeighbourDirection.SELF, Tile swapPair = null) {
        if (!isExploded) {
            if (HasDecoration ()) {
                RemoveDecoration (despawner);
                // Once the last decoration is gone, the tile disappears only if IsNone holds.
                if (IsNone() && !HasDecoration()) {
                    Disappear (disappear, true);
                }
            }else if (grid != null){
                // An immortal bomb returns before its collider or alive flag is touched.
                if (immortal)
                    return;

                _boxCollider2D.enabled = false;
                IsAlive = false;

                if (!tileData.destroyAble && !force) {
                    return;
                }

                _tileSelectable.SetSelected (false, false);

                OnDespawnEvent.Invoke ();

                // With immediateDisappear, the grid is cleared before the explosion and the tile's
                // Disappear runs last, after the despawn signal.
                if (ExplosiveData.immediateDisappear) {
                    grid.Despawn(!disappear);
                }

                if (IsExplosive) {
                    if (!bookKeepingMatchThreeData.Win) {
                        // The despawn analytics event is skipped once the game is won, and also
                        // when the swap pair is itself explosive.
                        if (swapPair == null) {
                            bombDespawnedSignal.Fire (analytics_bombType, analytics_bombSource);
                        }else if (!swapPair.IsExplosive) {
                            bombDespawnedSignal.Fire (analytics_bombType, analytics_bombSource);
                        }
                    }
                    Explode (despawner, swapPair);
                } else if (tileData.matchable && !selfOnly) {
                    DespawnNeighbourTile (despawner);
                }

                globalTileDespawnedSignal.Fire (this, despawner);

                if (ExplosiveData.immediateDisappear) {
                    Disappear (disappear, true);
                }
            }
        }
    }

    public override void Explode(TileEntityData despawner, Tile swapPair = null, GridTile targetGrid = null)
    {
        if (!isExploded) {
            isExploded = true;

            // Without an explicit target, the explosion centres on this tile's own grid.
            if (targetGrid == null)
                targetGrid = grid;

            // Each explosion takes a fresh radius object from the explosion pool; ReInit runs
            // before Explode to reset pooled state.
            var newExplosionRadius = _dynamicPoolManager.SpawnObject (ExplosiveData.explosiveRadiusPrefab, transform.position).GetComponent<ExplosionRadius> ();

            newExplosionRadius.ReInit ();
            newExplosionRadius.Explode (this, targetGrid, swapPair);
        }
    }

    /// <summary>
    /// Returns a one-item list holding a reinitialised radius that has not exploded.
    /// </summary>
    public virtual List<ExplosionRadius> GetBaseBombRadius(){
        var newExplosionRadius = _dynamicPoolManager.SpawnObject (ExplosiveData.explosiveRadiusPrefab, transform.position).GetComponent<ExplosionRadius> ();

        newExplosionRadius.ReInit ();

        List<ExplosionRadius> result = new List<ExplosionRadius> ();
        result.Add (newExplosionRadius);

        return result;
    }

    #region Goal
    public override bool IsInGoal (List<GoalProgress> progress) {
        for (int i = 0, iend = progress.Count; i < iend; i++) {
            // A goal matches on tileData (the color when requireColor is set) or on the
            // ExplosiveData itself.
            if (progress[i].goal.dataTarget.Equals (this.tileData) || progress [i].goal.dataTarget.Equals (this.ExplosiveData))
                return true;
        }

        return false;
    }
#endregion

    protected override void FireDespawnSignal ()
    {
        base.FireDespawnSignal ();

        int goldToGain = 0;

        // Bonus coins spawn only when TryToAddBonusBombGold, given the source and explosive type,
        // returns true.
        if(bookKeepingMatchThreeData.TryToAddBonusBombGold(analytics_bombSource, out goldToGain, ExplosiveData.explosiveType)){
            bonusCoinSpawnSignal.Fire(goldToGain, this.transform);
        }
    }

    public override bool IsUseFrame () {
        // A colored bomb uses frames only if an animator exists for its color.
        if (ExplosiveData.requireColor)
            return (ExplosiveData.GetFrameAnimatorForColor (this.ExplosiveEntityData.tileColor) != null);

        return base.IsUseFrame ();
    }

    /// <summary>
    /// Score: the base swap score is added only for colored bombs, plus 10 if any interactable
    /// neighbour is a bomb or, for uncolored bombs, matchable. pair ends as the last qualifying
    /// neighbour in top, bottom, left, right order, replacing any pair from the base call, and the
    /// 10 does not add up. Example: a colored bomb with base score 3 and a bomb to its left returns
    /// 13, with pair set to that bomb.
    /// </summary>
    public override int GetSwapSolutionAvailable(out Tile pair)
    {
        var result = 0;
        pair = null;

        if (this.ExplosiveData.requireColor) {
            result = base.GetSwapSolutionAvailable (out pair);
        }

        var priority = 0;

        var direction = NeighbourDirection.TOP;

        var tile = GetNeighbourTile(direction, TileCompareOption.ALL);
        if (tile != null && tile.IsInteractable()) {
            if (tile.IsExplosive) {
                pair = tile;
                priority = bombPriorityValue;
            }else if (!this.ExplosiveData.requireColor && tile.IsMatchable ()) {
                pair = tile;
                priority = bombPriorityValue;
            }
        }

        direction = NeighbourDirection.BOTTOM;

        tile = GetNeighbourTile(direction, TileCompareOption.ALL);
        if (tile != null && tile.IsInteractable()) {
            if (tile.IsExplosive) {
                pair = tile;
                priority = bombPriorityValue;
            }else if (!this.ExplosiveData.requireColor && tile.IsMatchable ()) {
                pair = tile;
                priority = bombPriorityValue;
            }
        }

        direction = NeighbourDirection.LEFT;

        tile = GetNeighbourTile(direction, TileCompareOption.ALL);
        if (tile != null && tile.IsInteractable()) {
            if (tile.IsExplosive) {
                pair = tile;
                priority = bombPriorityValue;
            }else if (!this.ExplosiveData.requireColor && tile.IsMatchable ()) {
                pair = tile;
                priority = bombPriorityValue;
            }
        }

        direction = NeighbourDirection.RIGHT;

        tile = GetNeighbourTile(direction, TileCompareOption.ALL);
        if (tile != null && tile.IsInteractable()) {
            if (tile.IsExplosive) {
                pair = tile;
                priority = bombPriorityValue;
            }else if (!this.ExplosiveData.requireColor && tile.IsMatchable ()) {
                pair = tile;
                priority = bombPriorityValue;
            }
        }

        return result + priority;
    }

    /// <summary>
    /// A RAINBOW bomb keeps its current source.
    /// </summary>
    public void SetToClownCreatedExplosive(){
        if (this.analytics_bombType == AnalyticsConst.BombType.ARCHER) {
            analytics_bombSource = AnalyticsConst.BombSource.CLOWN_ARCHER;
        }else if (this.analytics_bombType == AnalyticsConst.BombType.MUSICIAN) {
            analytics_bombSource = AnalyticsConst.BombSource.CLOWN_MUSICIAN;
        }else if (this.analytics_bombType == AnalyticsConst.BombType.WIZARD) {
            analytics_bombSource = AnalyticsConst.BombSource.CLOWN_WIZARD;
        }
    }

    /// <summary>
    /// A null SmartBomb leaves the source unchanged.
    /// </summary>
    public void EvaluateBombSource(SmartBomb sb){
        if (sb != null) {
            if (sb.fromSwap) {
                analytics_bombSource = AnalyticsConst.BombSource.MATCH_PIECE;
            } else {
                analytics_bombSource = AnalyticsConst.BombSource.MATCH_CASCADE;
            }
        }
    }

    public void FireBombSpawnedEvent(){
        if (!bookKeepingMatchThreeData.Win) {
            bombSpawnedSignal.Fire (analytics_bombType, analytics_bombSource);
        }
    }

    protected void SpawnExplosiveIdleEffect () {
        if (idleEffect == null) {
            idleEffect = Instantiate (ExplosiveData.explosiveIdleEffectPrefab);
            // Parented keeping world position, then zeroed locally so the effect sits on the tile.
            idleEffect.transform.SetParent (this.transform, true);
            idleEffect.transform.localPosition = Vector3.zero;

            if (matchThreeTileView != null) {
                // The view is repopulated so it picks up the new effect's components.
                matchThreeTileView.RepopulateViewComponent ();
            }
        }
    }

    public void SetMatchIdleAnimation (bool enabled) {
        // Bombs that disappear immediately never play the match-idle animation.
        if (!ExplosiveData.immediateDisappear)
            tileFrameAnimator.SetMatchIdleAnimation (enabled);
    }
}
