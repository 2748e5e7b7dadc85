using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using Zenject;

/// <summary>
/// 3v3 Tile Base Class.
/// </summary>
public class Tile : EntityBehaviour, IImportantGrid {
	/// <summary>
	/// Every service property below reads through this container, so none of them can be used
	/// before Zenject has injected it.
	/// </summary>
	[Inject]
	private TileInjectContainer tileInjectContainer;

	/// <summary>
	/// Defines the tile comparision type.
	/// </summary>
	public enum TileCompareOption {
		/// <summary>
		/// ALL accepts any tile. SAME needs both tiles matchable with equal data. TARGET needs both
		/// matchable, with the other holding this tile's flip pair.
		/// </summary>
		ALL,
		SAME,
		TARGET
	}

	/// <summary>
	/// Is this tile instance still in active state?
	/// </summary>
	public bool IsAlive = true;

	protected BoxCollider2D _boxCollider2D;
	protected TileAudioController _tileAudioController;
	protected TileSelectable _tileSelectable;
	protected MatchThreeBaseTileViewController matchThreeTileView;

	protected GridTile originGatherGridTile = null;
	protected bool isGathered = false;
	protected Vector2 tileTargetGatherPosition;

	protected float currentVelocity;

	/// <summary>
	/// Is the tile touching a 'ground' or not?
	/// If the tile is above a ground, it will compute
	/// for TileFrame's 'Drop' animation.
	/// </summary>
	protected bool IsGrounded = false;

	protected bool IsFlipBack = false;

	/// <summary>
	/// Is the tile located on top of its current grid?
	/// </summary>
	public bool IsOnTile = false;

	/// <summary>
	/// Is the tile despawnable or not?
	/// </summary>
	public bool immortal = false;

	/// <summary>
	/// To prevent get exploded multiple times.
	/// This is set to True once Despawn() method
	/// is called, first time.
	/// </summary>
	[HideInInspector] public bool isExploded = false;

	/// <summary>
	/// Lets MoveToGrid travel to targetGrid even while IsMoveable() is false.
	/// </summary>
	[HideInInspector] public bool forceMove = false;
	public bool pullLocked = false;

	protected Transform targetGrid;
	public SpriteRenderer spriteRenderer;
	public SortingGroup sortingGroup;
	public ExplosionForceRigidBody explosionForceRigidBody;

	[Header("Frame Base")] public TileFrameAnimator tileFrameAnimator;

	[Header("Tile Decoration")] public List<TileDecoration> tileDecorations;

	[Header("Events")] public UnityEvent OnDespawnEvent;

	protected MatchThreeSetting _matchThreeSetting {
		get { return tileInjectContainer._matchThreeSetting; }
	}

	protected MatchThreeAssets _asset {
		get { return tileInjectContainer._asset; }
	}

	protected GoalObjectSignal _tileDespawnedSignal {
		get { return tileInjectContainer._tileDespawnedSignal; }
	}

	protected MatchThreeObjectDespawnedSignal matchThreeObjectDespawnedSignal {
		get { return tileInjectContainer.matchThreeObjectDespawnedSignal; }
	}

	protected ExplosiveTileSpawnedSignal explosiveTileSpawnedSignal {
		get { return tileInjectContainer.explosiveTileSpawnedSignal; }
	}

	protected TileDespawnedSignal globalTileDespawnedSignal {
		get { return tileInjectContainer.globalTileDespawnedSignal; }
	}

	protected TileDecorationDespawnedSignal globalTileDecorationDespawnedSignal {
		get { return tileInjectContainer.globalTileDecorationDespawnedSignal; }
	}

	protected TileGatherSignal tileGatherSignal {
		get { return tileInjectContainer.tileGatherSignal; }
	}

	protected GoalObjectPool _goalObjectPool {
		get { return tileInjectContainer._goalObjectPool; }
	}

	protected MatchThreeBoard grids {
		get { return tileInjectContainer.grids; }
	}

	protected BoardPool _boardPool {
		get { return tileInjectContainer._boardPool; }
	}

	protected TileSpawnerSystem _tileSpawnerSystem {
		get { return tileInjectContainer._tileSpawnerSystem; }
	}

	/// <summary>
	/// Get the assigned grid for this Tile.
	/// </summary>
	/// <value>The grid.</value>
	public GridTile grid {
		get {
			// Indexed by column first, then row.
			return grids[column][row];
		}
	}

	/// <summary>
	/// The row where the tile is located.
	/// </summary>
	/// <value>The row.</value>
	public int row {
		get { return entityBehaviourData.row; }
		set { entityBehaviourData.row = value; }
	}

	/// <summary>
	/// The column where the tile is located.
	/// </summary>
	/// <value>The column.</value>
	public int column {
		get { return entityBehaviourData.col; }
		set { entityBehaviourData.col = value; }
	}

	/// <summary>
	/// Gets the tile position based on the row and column.
	/// </summary>
	/// <value>The tile position.</value>
	public Vector3 TilePosition {
		get {
			return _matchThreeSetting.GetTilePosition(column,
				row, entityBehaviourData.width, entityBehaviourData.height);
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="T:Tile"/> is an
	/// explosive.
	/// </summary>
	/// <value><c>true</c> if is an explosive; otherwise, <c>false</c>.</value>
	public virtual bool IsExplosive {
		get { return entityBehaviourData.entityData is ExplosiveData; }
	}

	/// <summary>
	/// Gets the tile's TileData. Override this for different scripts that
	/// uses TileData.
	/// </summary>
	/// <value>The tile data.</value>
	public virtual TileData tileData {
		get {
			// Null when there is no behaviour data or when its entity data is not a TileData.
			if (entityBehaviourData != null) {
				return entityBehaviourData.entityData as TileData;
			}

			return null;
		}
	}

	/// <summary>
	/// Gets the tile entity data.
	/// </summary>
	/// <value>The tile entity data.</value>
	public TileEntityData tileEntityData {
		get {
			if (entityBehaviourData != null) {
				return entityBehaviourData as TileEntityData;
			}

			return null;
		}
	}

	public virtual GameObject ExplosionEffectPrefab {
		get { return tileData.matchExplosionPrefab; }
	}

	#region Unity Callback method

	protected virtual void Awake() {
		_boxCollider2D = GetComponent<BoxCollider2D>();
		_tileAudioController = GetComponent<TileAudioController>();
		_tileSelectable = GetComponent<TileSelectable>();
		matchThreeTileView = GetComponent<MatchThreeBaseTileViewController>();

		// Replaces whatever list the inspector held, so every tile starts with an empty decoration
		// stack.
		tileDecorations = new List<TileDecoration>();
		if (explosionForceRigidBody == null) {
			explosionForceRigidBody = GetComponentInChildren<ExplosionForceRigidBody>();
		}
	}

	// Update is called once per frame
	void Update() {
		Moving();
	}

	/// <summary>
	/// Handles the moving.
	/// </summary>
	public void Moving() {
		// Coordinates are refreshed only while a target grid exists. An idle tile keeps the row
		// and column it was given.
		if (IsAlive && MoveToGrid()) {
			RefreshCoordinate();
		}
	}

	#endregion

	#region Spawn and despawn

	/// <summary>
	/// Resets every per-life flag so a reused instance starts clean. It uses _boxCollider2D, so
	/// Awake must have run first.
	/// </summary>
	protected void InitBool() {
		originGatherGridTile = null;
		isGathered = false;
		tileTargetGatherPosition = Vector2.zero;

		IsGrounded = false;
		IsFlipBack = false;
		IsAlive = true;
		IsOnTile = false;
		immortal = false;
		isExploded = false;
		forceMove = false;
		_boxCollider2D.enabled = true;
		SetSelected(false, true);
		targetGrid = null;
		currentVelocity = 0;

		if (explosionForceRigidBody != null) {
			explosionForceRigidBody.Init();
		}
	}

	/// <summary>
	/// Initialize the tile with given TileData.
	/// </summary>
	/// <param name="td">Tile data.</param>
	public virtual Tile Init(TileData td) {
		// State is reset first so flags from the previous life never carry into the new data.
		InitBool();

		// desiredEntityClass must name a type that Type.GetType can resolve. An unknown name gives
		// null, and CreateInstance then throws. The type needs a public parameterless constructor
		// and must derive from TileEntityData, or the cast throws.
		var entDataType = System.Type.GetType(td.desiredEntityClass);
		var entData = (TileEntityData) System.Activator.CreateInstance(entDataType);

		entData.Init(td);
		SetTileEntityData(entData);

		return this;
	}

	#endregion

	#region Sprite Related Method

	/// <summary>
	/// Sets the selected frame.
	/// </summary>
	public void SetSelected(bool selected, bool force = false) {
		if (_tileSelectable != null) {
			_tileSelectable.SetSelected(selected, force);
		}
	}

	/// <summary>
	/// Animates the select effect (outter ring scaling, etc) for the
	/// selectable tile.
	/// </summary>
	public void AnimateSelected(bool selected) {
		if (_tileSelectable != null) {
			_tileSelectable.AnimateSelected(selected);
		}
	}

	/// <summary>
	/// Sets the tile selectable property.
	/// </summary>
	public void SetSelectable(bool selectable) {
		if (_tileSelectable != null) {
			_tileSelectable.SetIsSelectable(selectable);
		}
	}

	/// <summary>
	/// Enable or Disable the gameObject which contains view component(s).
	/// </summary>
	public void SetTileView(bool enabled) {
		if (matchThreeTileView != null) {
			matchThreeTileView.SetViewEnabled(enabled);
		}
	}

	/// <summary>
	/// Enable or Disable the main renderer;
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void SetSpriteRendererEnabled(bool enabled) {
		if (spriteRenderer != null) {
			spriteRenderer.enabled = enabled;
		}
	}

	/// <summary>
	/// Sets the sprite.
	/// </summary>
	public void SetSprite(Sprite sprite) {
		if (spriteRenderer != null) {
			spriteRenderer.sprite = sprite;
		}
	}

	/// <summary>
	/// Sets the sorting index.
	/// </summary>
	public void SetSortingIndex(int sortingOrder) {
		if (!IsAlive) {
			// Not recycleable yet, their looks will be overlapping to other tile.
			return;
		}

		if (IsUseFrame()) {
			tileFrameAnimator.SetSortingIndex(sortingOrder);
		} else {
			SetSpriteRendererSortingIndex(sortingOrder);
		}
	}

	public void SetSpriteRendererSortingIndex(int sortingOrder) {
		// The sorting group takes precedence when present. The sprite renderer is used only
		// without one.
		if (sortingGroup != null) {
			sortingGroup.sortingOrder = sortingOrder;
		} else if (spriteRenderer != null) {
			spriteRenderer.sortingOrder = sortingOrder;
		}
	}

	public int GetSpriteRendererSortingIndex() {
		if (sortingGroup != null) {
			return sortingGroup.sortingOrder;
		}

		if (spriteRenderer != null) {
			return spriteRenderer.sortingOrder;
		}

		// Returns 0 when neither renderer component is present.
		return 0;
	}

	#endregion

	#region Moving and Gathering

	/// <summary>
	/// Sets the target Grid for the tile to be placed.
	/// </summary>
	/// <param name="grid">Grid.</param>
	public void SetGrid(GridTile grid) {
		if (grid != null) {
			targetGrid = grid.transform;
		} else {
			targetGrid = null;
		}
	}

	/// <summary>
	/// Moving the Tile object the Transform specified in the targetGrid.
	/// </summary>
	/// <returns><c>true</c>, if to grid was moved, <c>false</c> otherwise.</returns>
	bool MoveToGrid() {
		// Moves toward targetGrid every frame and returns true while a target exists. Returns
		// false and resets velocity once there is none.
		if (targetGrid != null) {
			var tarPos = (Vector2) targetGrid.position;
			// A tile that is not moveable, and has no forceMove, heads for its own TilePosition
			// instead of the target grid.
			if (!IsMoveable() && !forceMove) {
				tarPos = TilePosition;
			}

			// Moving downward clears IsGrounded, so CheckIsOnGround can play the drop animation
			// again on the next landing.
			if (tarPos.y - transform.position.y < 0) {
				IsGrounded = false;
			}

			// Exact equality is reliable here because MoveTowards lands on the target once the
			// step covers the remaining distance.
			if (Vector2.Distance(transform.position, tarPos) == 0) {
				// The IsOnTile guard makes the arrival work (grid assignment, velocity reset,
				// ground check) run once per arrival.
				if (!IsOnTile) {
					grid.AssignTile(this);
					SetIsOnTile(true);

					pullLocked = false;
					currentVelocity = 0;
					targetGrid = null;
					CheckIsOnGround();
				}
			} else {
				SetIsOnTile(false);

				// do acceleration
				if (currentVelocity == 0) {
					// currentVelocity is a step in world units per frame. The first moving frame
					// uses tileSpeed*deltaTime and later frames add tileAcceleration*deltaTime.
					// E.g. tileSpeed 10, tileAcceleration 5 and deltaTime 0.02 give steps of 0.2,
					// 0.3, 0.4 and so on.
					currentVelocity = _matchThreeSetting.tileSpeed * Time.deltaTime;
				} else {
					currentVelocity += _matchThreeSetting.tileAcceleration * Time.deltaTime;
				}

				// The cap is compared against the per-frame step, so maxSpeed is a distance per
				// frame, not per second.
				if (currentVelocity > _matchThreeSetting.maxSpeed) {
					currentVelocity = _matchThreeSetting.maxSpeed;
				}

				transform.position =
					Vector3.MoveTowards(transform.position, tarPos, currentVelocity);
			}

			return true;
		}

		currentVelocity = 0;
		return false;
	}

	/// <summary>
	/// Respawn the Tile to a specified column and its initial row is 0.
	/// </summary>
	public void Respawn(int column, int row) {
		// The tile is put on row 0 of the given column and marked off-grid, so MoveToGrid
		// reattaches it on arrival.
		this.column = column;
		this.row = 0;
		entityBehaviourData.col = column;
		entityBehaviourData.row = 0;
		SetIsOnTile(false);
	}

	#endregion

	#region Despawn Methods

	/// <summary>
	/// Despawns the tile only (regardless of being a decoration or not).
	/// </summary>
	public virtual void DespawnTileOnly() {
		// Only the lifetime count is decremented here. The on-board count is decremented in
		// RealDisappear.
		if (grid != null) {
			OnDespawnEvent.Invoke();
			_boardPool.AddLifeTimeTileCount(entityBehaviourData.entityData as TileData, -1);
			RealDisappear(false);
		}
	}

	/// <summary>
	/// Despawn the Tile while swapping or matching. Override for different 
	/// despawn-behaviour of different Tiles.
	/// despawner - despawner for the first and ancestor of X
	/// selfOnly - only despawn itself if true.
	/// force - force despawn (ignoring hp). Use to despawn decoration that has more than 1.
	/// disappear - despawn the tile from the game board.
	/// </summary>
	public virtual void Despawn(
		TileEntityData despawner,
		bool selfOnly,
		bool force = false,
		bool disappear = true,
		NeighbourDirection matchDirection = NeighbourDirection.SELF,
		Tile swapPair = null) {
		// isExploded turns repeated calls during one cascade into no-ops.
		if (!isExploded) {
			// A decorated tile only loses its top decoration. The tile itself survives unless it
			// is NONE and the stack is now empty.
			if (HasDecoration()) {
				RemoveDecoration(despawner);

				if (IsNone() && !HasDecoration()) {
					// ensuring tile being disappear when no decoration exist and the tile is NONE.
					Disappear(disappear, true);
				}
			} else if (grid != null) {
				_tileSelectable.SetSelected(false);

				// isExploded is set only after this check, so a tile that is not destroyable can
				// still be despawned later with force.
				if (!tileData.destroyAble && !force) {
					return;
				}

				isExploded = true;

				// An immortal tile is already marked exploded here, so further Despawn calls do
				// nothing. ForceDespawnImmortal removes it instead.
				if (immortal) {
					return;
				}

				OnDespawnEvent.Invoke();
				// Tiles that are destroyed by adjacency skip the grid despawn here.
				if (!IsDestroyByAdjacent()) {
					// if not being destroyed by explosion, despawn Tile or Decoration grid here, for optimization purpose.
					grid.Despawn(!disappear);
				}

				// Explode handles an explosive's own spread. Only a matchable, non-explosive tile
				// hits its neighbours, and only when selfOnly is false.
				if (IsExplosive) {
					/* Explosive Destroy */
					Explode(despawner, swapPair);
				} else if (tileData.matchable && !selfOnly) {
					/* If not explosive, destroy the unmatchable neighbours */
					DespawnNeighbourTile(despawner);
				}

				// Order matters: Disappear must called after base.DespawnNeighbourTile.
				// Otherwise, the neighbour can't check kind of thing.
				Disappear(disappear, true);

				// Fired after Disappear, when IsAlive is already false.
				globalTileDespawnedSignal.Fire(this, despawner);
			}
		}
	}

	/// <summary>
	/// Disappear the object and its reference to its Grid is released.
	/// </summary>
	public void Disappear(bool disappear = true, bool fromDespawned = false) {
		// The collider goes off and IsAlive goes false first, so the tile can't be picked or moved
		// while its animation plays.
		_boxCollider2D.enabled = false;
		IsAlive = false;

		if (!isGathered) {
			// In the frame path RealDisappear is not called here. The despawn signal fires up
			// front when disappear is true.
			if (IsUseFrame() && tileFrameAnimator != null) {
				if (disappear) {
					FireDespawnSignal();
				}

				tileFrameAnimator.Match(false, fromDespawned);
			} else {
				RealDisappear(disappear);
			}
		} else {
			// Gathered tiles fly to the gather target first, and RealDisappear runs when the
			// animation ends.
			StartCoroutine(GatherAnimation(() => { RealDisappear(disappear, fromDespawned); }));
		}
	}

	/// <summary>
	/// Removes the tile from the board and releases its grid reference.
	/// </summary>
	public void RealDisappear(bool disappear, bool fromDespawned = false) {
		if (disappear) {
			FireDespawnSignal();
		}

		// Decrements the on-board count on every call, so this must run once per tile.
		_boardPool.AddTileOnBoardCount(entityBehaviourData.entityData as TileData, -1);

		// With fromDespawned the grid's tile reference is left as it is.
		if (!fromDespawned && grid != null) {
			grid.SetTile(null);
		}

		grids.DestroyTile(this);
	}

	/// <summary>
	/// Despawn the tile immediatey with few settings. Prefect for deactivating
	/// HP system for Coin Tile.
	/// </summary>
	/// <param name="despawnGrid">If set to <c>true</c> despawn grid.</param>
	public void ForceDespawnImmortal(bool despawnGrid = true) {
		// Clears immortal before removal. despawnGrid false maps to fromDespawned true, which
		// leaves the grid reference untouched.
		immortal = false;
		OnDespawnEvent.Invoke();

		RealDisappear(true, !despawnGrid);
	}

	protected virtual void FireDespawnSignal() {
		_goalObjectPool.Respawn(transform, tileData, null);
		_tileDespawnedSignal.Fire(tileData);
		matchThreeObjectDespawnedSignal.Fire(tileData);
	}

	#endregion

	#region Exploding methods

	/// <summary>
	/// Despawns the neighbour tile.
	/// </summary>
	public void DespawnNeighbourTile(TileEntityData despawner) {
		// ALL picks the nearest tile in each direction regardless of kind.
		// DespawnUnmatchableNeighbour then filters by IsDestroyByAdjacent.
		DespawnUnmatchableNeighbour(despawner, NeighbourDirection.TOP, TileCompareOption.ALL);
		DespawnUnmatchableNeighbour(despawner, NeighbourDirection.BOTTOM, TileCompareOption.ALL);
		DespawnUnmatchableNeighbour(despawner, NeighbourDirection.LEFT, TileCompareOption.ALL);
		DespawnUnmatchableNeighbour(despawner, NeighbourDirection.RIGHT, TileCompareOption.ALL);
	}

	/// <summary>
	/// Despawns the reserved grids for this tile. This method is for 
	/// reserved grids who are covered by one grid area. Eg, the grids are
	/// 2 and 1 which it means, its width is 2 and height is 1.
	/// </summary>
	/// <param name="includeSelf">If set to <c>true</c>, it will also DESPAWN
	/// itself/'this' tile.</param>
	protected void DespawnReservedGrids(bool includeSelf) {
		// Only multi-cell tiles have reserved grids. E.g. width 2 and height 1 at column 3, row 5
		// cover (3,5) and (4,5). Without includeSelf only (4,5) is despawned.
		if (entityBehaviourData.width > 1 || entityBehaviourData.height > 1) {
			for (int c = column; c < column + entityBehaviourData.width; c++) {
				for (int r = row; r < row + entityBehaviourData.height; r++) {
					if (c == column && r == row && !includeSelf) {
						continue;
					}

					grids[c][r].Despawn(false);
				}
			}
		}
	}

	public virtual void Explode(TileEntityData despawner,
		Tile swapPair = null, GridTile targetGrid = null) {
		// The base implementation only marks the tile as exploded.
		isExploded = true;
	}

	/// <summary>
	/// Despawns the adjacent tiles excludes the "fromTile" tile.
	/// </summary>
	/// <param name="direction">The tile which the bomb despawned from.</param>
	public void DespawnUnmatchableNeighbour(
		TileEntityData despawner,
		NeighbourDirection direction,
		TileCompareOption compareOption = TileCompareOption.ALL
	) {
		// disappear neighbour tile (TOP)
		Tile topTile = GetNeighbourTile(direction, compareOption);
		// Neighbours are despawned with selfOnly, so they do not in turn despawn their own
		// neighbours. A neighbour that is not destroyable is forced.
		if (topTile != null && topTile.IsDestroyByAdjacent()) {
			if (topTile.IsDestroyable()) {
				topTile.Despawn(despawner, selfOnly: true, matchDirection: direction);
			} else {
				topTile.Despawn(despawner, selfOnly: true, force: true, matchDirection: direction);
			}
		}
	}

	#endregion

	#region Questionable methods

	/// <summary>
	/// Call this extension to mark this Tile is about to be Gathered soon.
	/// </summary>
	/// <param name="targetTile">Target tile to gather. This tile is simultaneously despawned by the target tile.</param>
	public void Gather(Tile targetTile) {
		// Only an undecorated, matchable, non-explosive tile animates. Any other tile ignores the
		// gather.
		bool animateGather = !HasDecoration() && IsMatchable() && !IsExplosive;

		if (animateGather) {
			tileGatherSignal.Fire(this);
			// The sorting index is set before IsAlive goes false, because SetSortingIndex does
			// nothing on a dead tile.
			SetSortingIndex(0);
			isGathered = true;
			IsAlive = false;
			tileTargetGatherPosition = targetTile.transform.position;
			// Remembered for GatherAnimation, which stops pulling on this grid and later restores
			// it.
			originGatherGridTile = grid;
		}
	}

	/// <summary>
	/// The tile gathering animation.
	/// </summary>
	/// <returns>The animation.</returns>
	/// <param name="OnGatherFinished">Tile to move.</param>
	IEnumerator GatherAnimation(System.Action OnGatherFinished) {
		float currTime = 0;
		float timeToArrive = _matchThreeSetting.gatherAnimationDuration;
		var originPos = (Vector2) transform.position;

		// Pulling into the origin grid stays off during the flight and is turned back on just
		// before the callback.
		originGatherGridTile.SetEnablePull(false, true);

		yield return new WaitForSeconds(_matchThreeSetting.gatherAnimationInitalDelay);

		while (currTime < 1) {
			// currTime is normalized progress from 0 to 1. E.g. a duration of 0.25 s with 0.02 s
			// frames advances 0.08 per frame, about 13 frames.
			currTime += Time.deltaTime / timeToArrive;

			if (currTime > 1) {
				currTime = 1;
			}

			transform.position = Vector2.Lerp(originPos, tileTargetGatherPosition, currTime);

			yield return null;
		}

		transform.position = Vector2.Lerp(originPos, tileTargetGatherPosition, 1);
		originGatherGridTile.SetEnablePull(true, true);
		OnGatherFinished();

		yield return null;
	}

	/// <summary>
	/// Sets is on tile markable.
	/// </summary>
	/// <param name="isOnTile">If set to <c>true</c> is on tile.</param>
	public void SetIsOnTile(bool isOnTile) {
		// Acts only when the state changes. Leaving a tile stops any running bounce-drop.
		if (IsOnTile != isOnTile) {
			IsOnTile = isOnTile;

			if (!IsOnTile && tileFrameAnimator != null) {
				tileFrameAnimator.StopBounceDrop();
			}
		}
	}

	public void CheckIsOnGround() {
		// Runs only while not grounded, so the drop animation and sound play once per landing.
		if (!IsGrounded && grid != null && tileFrameAnimator != null) {
			// lower neighbour tile
			GridTile lowerNeighbour = grid.GetNeighbourGrid(
				NeighbourDirection.BOTTOM, false,
				false, 1);

			// Grounded when nothing can fall into the cell below: it is off the board, not
			// moveable, or already holds a tile.
			if (lowerNeighbour == null || !lowerNeighbour.IsMoveAble(false, true) || lowerNeighbour.HasTile()) {
				IsGrounded = true;
			} else {
				GridTile lf = grid.GetNeighbourGrid(NeighbourDirection.LEFT, false, false,
					1);
				GridTile rg = grid.GetNeighbourGrid(NeighbourDirection.RIGHT, false, false,
					1);
				GridTile pairSensor = null;

				// When the left neighbour is blocked, the cell below-left also counts as ground if
				// it is missing, blocked or taken. The right side is handled the same way.
				if (lf == null || !lf.IsMoveAble(false, true)) {
					// left side
					pairSensor = lowerNeighbour.GetNeighbourGrid(NeighbourDirection.LEFT, false,
						false, 1);

					if (pairSensor == null || !pairSensor.IsMoveAble(false, true) || pairSensor.HasTile()) {
						IsGrounded = true;
					}
				}

				if (rg == null || !rg.IsMoveAble(false, true)) {
					// right side
					pairSensor = lowerNeighbour.GetNeighbourGrid(NeighbourDirection.RIGHT, false,
						false, 1);

					if (pairSensor == null || !pairSensor.IsMoveAble(false, true) || pairSensor.HasTile()) {
						IsGrounded = true;
					}
				}
			}

			if (IsGrounded && IsUseFrame()) {
				tileFrameAnimator.Drop();
				_tileAudioController.PlayDropSound();
			}
		}
	}

	/// <summary>
	/// This refreshes the coordinate for Tile a based on where it is located.
	/// This is based on Position so you do not need to pre-compute it.
	/// </summary>
	void RefreshCoordinate() {
		// Coordinates follow the world position, so a moving tile changes row and column
		// mid-flight. The int cast truncates the float result.
		Vector2 gridCoord = _matchThreeSetting.GetTileGrid(transform.position);
		column = (int) gridCoord.x;
		row = (int) gridCoord.y;
		ReadjustSortingIndex(column, row);
	}

	private void ReadjustSortingIndex(int column, int row) {
		// Row-major order. E.g. with 9 columns, column 2 and row 3 give 2 + 3*9 = 29, so tiles
		// lower on the board draw over those above them.
		int sortingIndex = column + (row * _matchThreeSetting.Column);
		SetSortingIndex(sortingIndex);
		ReadjustDecorationsSortingIndex();
	}

	/// <summary>
	/// Sets the coordinate. This will also move the assigned targetGrid which 
	/// is set using SetGrid(Transform t) or SetGrid(GridTile g) method.
	/// </summary>
	/// <param name="column">Column.</param>
	/// <param name="row">Row.</param>
	/// <param name="warp">If set to <c>true</c> warp.</param>
	public void SetCoordinate(int column, int row, bool warp = false, bool assignGrid = true) {
		this.column = column;
		this.row = row;

		if (warp) {
			// A warped tile is treated as grounded, so no drop animation plays for it.
			IsGrounded = true;
			transform.position = TilePosition;
		}

		if (assignGrid) {
			grids.RearrangeTileIndexPosition(this, warp);
		}

		ReadjustSortingIndex(column, row);
	}

	/// <summary>
	/// This will re-assign the Transform reference of the new assigned GridTile (given as an argument)
	/// as the reference for target travel position.
	/// This will also warp position to the GridTile directly.
	/// </summary>
	/// <param name="g">The given new target travel position.</param>
	public void WarpToGrid(GridTile g) {
		// Clearing IsOnTile lets MoveToGrid run its arrival work again for the new grid.
		SetIsOnTile(false);
		transform.position = g.transform.position;
		RefreshCoordinate();
	}

	/// <summary>
	/// Distance calculation based on their row and column (not position). The
	/// closer the gerater.
	/// </summary>
	/// <returns><c>true</c>, if tile distance was gotten, <c>false</c> otherwise.</returns>
	public int GetTileDistance(Tile other) {
		// Manhattan distance in cells. E.g. (2,3) to (5,1) is 3 + 2 = 5.
		return System.Math.Abs(other.row - row) + System.Math.Abs(other.column - column);
	}

	/// <summary>
	/// Swaps the tile position. It changes the coordinate of tile1 and tile2
	/// and its reference (GridTile attribute). So, this method can be used for
	/// swapping with complex condition in-game, not only in Match #CarrotFever.
	/// </summary>
	/// <returns><c>true</c>, if tile position was swaped, <c>false</c> otherwise.</returns>
	/// <param name="tile1">Tile1.</param>
	/// <param name="tile2">Tile2.</param>
	/// <param name="warp">If set to <c>true</c> warp.</param>
	public static bool SwapTilePosition(Tile tile1, Tile tile2, bool warp = false) {
		// Swapping a tile with itself is refused and returns false.
		if (tile1 != tile2) {
			// tile1's coordinates are saved first because SetCoordinate overwrites them.
			var tmpRow = tile1.row;
			var tmpCol = tile1.column;

			tile1.SetCoordinate(tile2.column, tile2.row, warp);
			tile2.SetCoordinate(tmpCol, tmpRow, warp);

			return true;
		}

		return false;
	}

	public virtual void SetTileData(TileData tileData, bool spriteOnly = false) {
		// With spriteOnly the entity data and immortal flag stay unchanged, and only visuals are
		// updated.
		if (!spriteOnly) {
			entityBehaviourData.entityData = tileData;
			immortal = tileData.immortal;
		}

		// Set based on sprite for ordinary 'Tile'
		if (IsUseFrame()) {
			// In frame mode the plain sprite renderer shows only when the data has no animator
			// controller.
			SetSpriteRendererEnabled(tileData.frameAnimator == null);
			tileFrameAnimator.SetRuntimeAnimator(tileData.frameAnimator);
		} else if (!IsNone()) {
			SetSprite(tileData.dataSprite);
		}
	}

	/// <summary>
	/// Sets the current TileData.
	/// </summary>
	public virtual void SetTileEntityData(EntityBehaviourData enData, bool spriteOnly = false) {
		if (!spriteOnly) {
			SetEntityData(enData);
		}

		SetTileData((TileData) enData.entityData);
	}

	/// <summary>
	/// Randomly chose and re-assign a new TileData to this particular tile.
	/// for enabled the new tile contains no one of excluded tile, you have to
	/// provide a non-null List of TileData as the param. Default empty list,
	/// which means including all.
	/// </summary>
	/// <returns>The new TileData.</returns>
	public void ReRandomTileData(bool init = true, List<TileData> excludedTileData = null,
		bool isWin = false, bool includeNotMatchable = true) {
		SetTileData(_matchThreeSetting.levelData.GetRandomTileData(init, excludedTileData,
													isWin, includeNotMatchable));
	}

	/// <summary>
	/// Turns the tile into an explosive of a specified type, instead of just
	/// using 'Transformation'.
	/// </summary>
	/// <returns>The to new explosive.</returns>
	/// <param name="expData">Exp data.</param>
	public ExplosiveTile TurnToNewExplosive(
		ExplosiveData expData,
		bool wasDespawned = false
	) {
		// Goal signals fire for this tile's current data before the replacement is spawned.
		if (wasDespawned) {
			_tileDespawnedSignal.Fire(tileData);
			matchThreeObjectDespawnedSignal.Fire(tileData);
		}

		var eTile = (ExplosiveTile) _tileSpawnerSystem.SpawnTileOn(column, row, expData, true);
		eTile.SetColorTile(tileData);

		if (eTile is StripeExplosiveTile) {
			var stripe = (StripeExplosiveTile) eTile;
			stripe.ReRandomDirection();
		}

		explosiveTileSpawnedSignal.Fire(eTile);
		return eTile;
	}

	public ExplosiveTile TurnToNewExplosive(ExplosiveData expData, SmartBomb smartBomb, bool wasDespawned = false) {
		if (wasDespawned) {
			_tileDespawnedSignal.Fire(tileData);
			matchThreeObjectDespawnedSignal.Fire(tileData);
		}

		var eTile = (ExplosiveTile) _tileSpawnerSystem.SpawnTileOn(column, row, expData, true);
		eTile.SetColorTile(smartBomb.chosenTile.tileData);

		if (eTile is StripeExplosiveTile) {
			// do an extra steps.
			var stripe = (StripeExplosiveTile) eTile;
			stripe.SetDirection(smartBomb);
		}

		eTile.EvaluateBombSource(smartBomb);
		explosiveTileSpawnedSignal.Fire(eTile);
		return eTile;
	}

	public ExplosiveTile TurnToExplosiveIndex(int index, SmartBomb smartBomb, bool wasDespawned = false) {
		if (wasDespawned) {
			_tileDespawnedSignal.Fire(tileData);
			matchThreeObjectDespawnedSignal.Fire(tileData);
		}

		var eTile = (ExplosiveTile) _tileSpawnerSystem.SpawnTileOn(column, row,
			_asset.GetExplosiveDataIndex(index), true);

		TileData tData = null;
		// The colour falls back to a random matchable data when this tile has no data or cannot
		// match.
		if (tileData != null && tileData.matchable) {
			tData = tileData;
		} else {
			tData = _boardPool.GetRandomMatchable();
		}

		eTile.SetColorTile(tData);
		return eTile;
	}

	public Tile ChangeToTile(TileData tileData) {
		return _tileSpawnerSystem.SpawnTileOn(column, row, tileData, true);
	}

	#endregion

	#region Decoration Related Methods

	/// <summary>
	/// Add the decoration to this grid.
	/// That means, this tile is being used as a background for a specific
	/// decoration.
	/// This tile will be under (as background) the decorations stack.
	/// </summary>
	public void AddDecoration(TileDecoration tempTileDecoration, TileDecorationEntityData tileDecorEntityData) {
		tileDecorations.Add(tempTileDecoration);
		// The index passed is the decoration's 1-based height in the stack, since Add has already
		// run.
		tempTileDecoration.SetTileDecorationEntityData(tileDecorEntityData, tileDecorations.Count);
		ReadjustDecorationsSortingIndex();
		RefreshDecoration();
	}

	public void RemoveDecoration(TileEntityData despawner) {
		// Only the top (last) decoration is hit. It is removed only when its Despawn reports true,
		// so decorations needing several hits stay.
		if (tileDecorations.Count > 0 &&
			tileDecorations[tileDecorations.Count - 1].Despawn(despawner)) {
			tileDecorations.RemoveAt(tileDecorations.Count - 1);
		}

		// Fired on every call, even when nothing was removed or the stack was empty.
		globalTileDecorationDespawnedSignal.Fire(this);

		RefreshDecoration();
	}

	/// <summary>
	/// Reconfigure tile visual and blocked 'stack' of decoration, if any.
	/// </summary>
	public virtual void RefreshDecoration() {
		_tileSelectable.SetIsSelectable(IsInteractable());

		// Render top decoration only
		if (tileDecorations.Count > 0) {
			// The last list entry is the top of the stack and decides whether the tile itself is
			// drawn.
			tileDecorations[tileDecorations.Count - 1].gameObject.SetActive(true);

			// If top decoration's tileDecorationData.hideTile == true,
			// hide the tile!
			if (tileDecorations[tileDecorations.Count - 1].tileDecorationData.hideTile) {
				if (IsUseFrame() && tileFrameAnimator != null) {
					tileFrameAnimator.SetRenderer(false);
				} else {
					SetSpriteRendererEnabled(false);
				}
			} else {
				if (IsUseFrame() && tileFrameAnimator != null) {
					tileFrameAnimator.SetRenderer(true);
				} else {
					//don't forget to re-enable this id it's disabled
					SetSpriteRendererEnabled(true);
				}
			}
		} else {
			if (IsUseFrame() && tileFrameAnimator != null) {
				tileFrameAnimator.SetRenderer(true);
			} else {
				//don't forget to re-enable this id it's disabled
				SetSpriteRendererEnabled(true);
			}
		}

		RefreshTileView();
		RerenderTileDecoration();
	}

	protected void RefreshTileView() {
		// A hiding decoration anywhere in the stack hides the tile view, not only the top one.
		bool enabled = true;
		int count = tileDecorations.Count;
		for (int i = 0; i < count; i++) {
			if (tileDecorations[i].tileDecorationData.hideTile) {
				enabled = false;
				break;
			}
		}

		SetTileView(enabled);
	}

	protected void RerenderTileDecoration() {
		if (tileDecorations.Count > 0) {
			tileDecorations[tileDecorations.Count - 1].gameObject.SetActive(true);

			int loopBegin = tileDecorations.Count - 1;
			bool renderDecor = true;

			// Walks from top to bottom. The first hiding decoration stays visible, and every
			// decoration below it is turned off.
			for (int i = loopBegin; i >= 0; i--) {
				tileDecorations[i].gameObject.SetActive(renderDecor);

				if (tileDecorations[i].tileDecorationData.hideTile) {
					// once on top tile is asigned to hide the tile in the decor stacks
					// bottom tiles below that tile will be hide.
					renderDecor = false;
				}
			}
		}
	}

	protected virtual void ReadjustDecorationsSortingIndex() {
		int decorCount = tileDecorations.Count;
		int spriteSortingIndex = GetSpriteRendererSortingIndex();

		if (IsUseFrame()) {
			// Frame tiles take the animator's index. All decorations share the tile's sorting
			// index.
			spriteSortingIndex = tileFrameAnimator.GetSortingIndex();
		}

		for (int i = 0; i < decorCount; i++) {
			tileDecorations[i].SetSortingLayer(spriteSortingIndex);
		}
	}

	/// <summary>
	/// Select or change its selection value. Different behaviour can be
	/// implemented in different Tile class by overriding this method.
	/// </summary>
	/// <returns><c>true</c>, if tile picked, <c>false</c> otherwise.</returns>
	/// <param name="firstPickTile">First picked tile.</param>
	public virtual bool OnPick(Tile firstPickedTile = null) {
		// Extension tile by #CarrotFever
		if (firstPickedTile != null && CheckBlockerBetweenTile(firstPickedTile)) {
			return false;
		}

		// selected is read before SetSelected, so the select sound plays only for a new selection.
		bool selected = _tileSelectable.IsSelected;

		if (_tileSelectable.SetSelected(true)) {
			if (!selected) {
				// If the new selection is true
				// play audio.
				_tileAudioController.PlaySelectAudio();
			}

			return true;
		}

		return false;
	}

	public virtual void Interact(bool firstPick = true) {
		if (IsExplosive) {
			// An explosive despawns itself with selfOnly, using its own entity data as despawner.
			Despawn(tileEntityData, true);
		} else {
			Flip(firstPick);
		}
	}

	public virtual void OnCancelPick() {
		_tileSelectable.SetSelected(false);
	}

	public void OnSwap() {
		// No Impl.
	}

	#endregion

	#region Learning about Tile Object

	/// <summary>
	/// Are the tile1 and tile2 are same or not?
	/// Also different behaviour can be compared by overriding this method.
	/// </summary>
	/// <param name="other">Other.</param>
	public virtual bool IsTileSame(Tile other) {
		// Compares data, not instances, so two tiles of the same kind count as the same.
		return tileData.Equals(other.tileData);
	}

	/// <summary>
	/// Determines whether current target the specified other.
	/// current target should be compared to the string literal of color flip for matching pair 
	/// colors defined in the ScriptableObjects assets - Carrot Fever.
	/// </summary>
	/// <returns><c>true</c> if this instance is targeted the specified other; otherwise, <c>false</c>.</returns>
	/// <param name="other">Other.</param>
	public bool IsTargeted(Tile other) {
		var flipTd = _matchThreeSetting.GetFlipPair(tileData);

		// False when this tile has no flip pair.
		return flipTd != null && flipTd.Equals(other.tileData);
	}

	/// <summary>
	/// Determines whether this instance is None type.
	/// </summary>
	/// <returns><c>true</c> if this instance is none; otherwise, <c>false</c>.</returns>
	public bool IsNone() {
		return tileData == _asset.noneTileData;
	}

	/// <summary>
	/// Determines whether this instance is adjacent with the other.
	/// </summary>
	/// <returns><c>true</c> if this instance is adjacent with the specified other; otherwise, <c>false</c>.</returns>
	/// <param name="other">Other.</param>
	public bool IsAdjacentWith(Tile other) {
		// Fast path for two single cells: Manhattan distance exactly 1, so diagonal cells are not
		// adjacent.
		if (entityBehaviourData.width == 1 && entityBehaviourData.height == 1
			&& other.entityBehaviourData.width == 1 && other.entityBehaviourData.height == 1) {
			return (System.Math.Abs(column - other.column) +
					 System.Math.Abs(row - other.row)) == 1;
		} else {
			// For larger tiles, each covered cell is tested against the other's origin cell, then
			// each of the other's cells against this tile's origin.
			for (int c = 0; c < entityBehaviourData.width; c++) {
				for (int r = 0; r < entityBehaviourData.height; r++) {
					if ((System.Math.Abs((column + c) - other.column) +
						 System.Math.Abs((row + r) - other.row)) == 1) {
						return true;
					}
				}
			}

			for (int c = 0; c < other.entityBehaviourData.width; c++) {
				for (int r = 0; r < other.entityBehaviourData.height; r++) {
					if ((System.Math.Abs((other.column + c) - column) +
						 System.Math.Abs((other.row + r) - row)) == 1) {
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Determines whether this instance is a valid tile.
	/// </summary>
	/// <returns><c>true</c> if this instance is a valid tile; otherwise, <c>false</c>.</returns>
	public bool IsValidTile() {
		return !IsNone() && IsMatchable();
	}

	/// <summary>
	/// Determines whether this instance has tile decoration.
	/// </summary>
	/// <returns><c>true</c> if this instance has tile decoration; otherwise, <c>false</c>.</returns>
	public bool HasDecoration() {
		return tileDecorations != null && tileDecorations.Count > 0;
	}

	/// <summary>
	/// Determines whether tile or top decoration is moveable or not.
	/// </summary>
	/// <returns><c>true</c> if this instance is moveable; otherwise, <c>false</c>.</returns>
	public bool IsMoveable(bool tileOnly = false) {
		if (tileOnly) {
			return tileData.moveable;
		}

		// Both the tile and its top decoration must allow movement. tileOnly ignores decorations.
		return IsTopTileDecorationMoveable() && tileData.moveable;
	}

	/// <summary>
	/// Determines whether top tile decoration is moveable or not.
	/// </summary>
	/// <returns><c>true</c> if this instance is top tile decoration moveable; otherwise, <c>false</c>.</returns>
	public bool IsTopTileDecorationMoveable() {
		return !HasDecoration() ||
				tileDecorations[tileDecorations.Count - 1].tileDecorationData.moveable;
	}

	/// <summary>
	/// Determines whether tile overlayed by all non-matchable decoration. 
	/// i.e. Spider webs
	/// </summary>
	/// <returns><c>true</c> if this instance is tile hidden; otherwise, <c>false</c>.</returns>
	public bool IsTileHidden() {
		int decorCount = tileDecorations.Count;
		bool asTopUnmatchable = false;

		// Any non-matchable decoration hides the tile, wherever it sits in the stack.
		for (int i = 0; i < decorCount; i++) {
			if (!tileDecorations[i].tileDecorationData.matchable) {
				asTopUnmatchable = true;
				break;
			}
		}

		return asTopUnmatchable;
	}

	/// <summary>
	/// Determines whether this instance is interactable.
	/// </summary>
	/// <returns><c>true</c> if this instance is interactable; otherwise, <c>false</c>.</returns>
	public bool IsInteractable() {
		if (HasDecoration()) {
			return tileDecorations[tileDecorations.Count - 1]
					.tileDecorationData.interactable && tileData.interactable;
		}

		return tileData.interactable;
	}

	/// <summary>
	/// Determines whether this instance is selectable.
	/// </summary>
	/// <returns><c>true</c> if this instance is selectable; otherwise, <c>false</c>.</returns>
	public bool IsSelectable() {
		return _tileSelectable.IsSelectable;
	}

	/// <summary>
	/// Determines whether this instance is matchable.
	/// </summary>
	/// <returns><c>true</c> if this instance is matchable; otherwise, <c>false</c>.</returns>
	public bool IsMatchable() {
		if (HasDecoration()) {
			// Checks the whole stack through IsTileHidden, while IsEntityMatchable looks only at
			// the top decoration.
			return !IsTileHidden() && tileData.matchable;
		}

		return tileData.matchable;
	}

	public bool IsEntityMatchable() {
		if (HasDecoration()) {
			return tileDecorations[tileDecorations.Count - 1].tileDecorationData.matchable &&
					tileData.matchable;
		}

		return (entityBehaviourData.entityData as TileData).matchable;
	}

	/// <summary>
	/// Determines whether this instance this tile Destroyable by specific explosive.
	/// </summary>
	/// <returns><c>true</c> if this instance is destroyable; otherwise, <c>false</c>.</returns>
	public bool IsDestroyable() {
		if (HasDecoration()) {
			// While decorated, the top decoration alone decides, and the tile's own flags are
			// ignored.
			return tileDecorations[tileDecorations.Count - 1]
					.tileDecorationData.destroyableByExplosive;
		}

		// Immortal data is never destroyable.
		return tileData.destroyAble && !tileData.immortal;
	}

	public bool IsDestroyByAdjacent() {
		if (HasDecoration()) {
			// A non-matchable top decoration counts as destroyed by adjacent matches.
			return !tileDecorations[tileDecorations.Count - 1].tileDecorationData.matchable;
		}

		return tileData.destroyByAdjacent;
	}

	/// <summary>
	/// Determines whether this instance is a use TileFrameAnimator or not.
	/// Not frame animator means it should be a static sprite and using
	/// the script MatchThreeTileViewController;
	/// </summary>
	/// <returns><c>true</c> if this instance is using frame; otherwise, <c>false</c>.</returns>
	public virtual bool IsUseFrame() {
		// Reads the entity data directly. Data that is not a TileData gives a null reference here.
		return (entityBehaviourData.entityData as TileData).IsUseFrame;
	}

	/// <summary>
	/// Determines whether this instance is flipable.
	/// </summary>
	/// <returns><c>true</c> if this instance is flipable; otherwise, <c>false</c>.</returns>
	public bool IsFlipAble() {
		var flipPair = _matchThreeSetting.GetFlipPair(tileData);

		return flipPair != null && IsInteractable();
	}

	/// <summary>
	/// Determines whether this instance is valid for reshuffle.
	/// </summary>
	/// <returns><c>true</c> if this instance is valid for reshuffle; otherwise, <c>false</c>.</returns>
	public bool IsValidForReshuffle() {
		bool valid = true;
		// The tile itself must be undecorated and matchable. The patterns below then need two more
		// such tiles in a line.
		valid = valid && !HasDecoration() && IsEntityMatchable();

		Tile pairSensor = null;
		Tile sidePairNeighbour = GetNeighbourTile(NeighbourDirection.LEFT, TileCompareOption.ALL);
		Tile otherSidePair = GetNeighbourTile(NeighbourDirection.RIGHT, TileCompareOption.ALL);

		// Pattern one holds for left plus right, for two on the left, or for two on the right.
		bool pattern1 = sidePairNeighbour != null && !sidePairNeighbour.HasDecoration() &&
						sidePairNeighbour.IsEntityMatchable() &&
						otherSidePair != null && !otherSidePair.HasDecoration() &&
						otherSidePair.IsEntityMatchable();

		// possible pattern1:
		// O O T O O O
		if (sidePairNeighbour != null) {
			// check left if not possible.
			// the same if sidePair (left) is an explosive tile
			pairSensor = sidePairNeighbour.GetNeighbourTile(
				NeighbourDirection.LEFT, TileCompareOption.ALL);
			pattern1 = pattern1 || (sidePairNeighbour != null && !sidePairNeighbour.HasDecoration() &&
									sidePairNeighbour.IsEntityMatchable() &&
									pairSensor != null && !pairSensor.HasDecoration() &&
									pairSensor.IsEntityMatchable());
		}

		if (otherSidePair != null) {
			// check right if not possible. 
			// the same if sidePair (left) is an explosive tile
			pairSensor = otherSidePair.GetNeighbourTile(NeighbourDirection.RIGHT, TileCompareOption.ALL);
			pattern1 = pattern1 || (otherSidePair != null && !otherSidePair.HasDecoration() &&
									otherSidePair.IsEntityMatchable() &&
									pairSensor != null && !pairSensor.HasDecoration() &&
									pairSensor.IsEntityMatchable());
		}

		Tile upPair = GetNeighbourTile(NeighbourDirection.TOP, TileCompareOption.ALL);
		Tile downPair = GetNeighbourTile(NeighbourDirection.BOTTOM, TileCompareOption.ALL);

		// Pattern two is the same test done vertically.
		bool pattern2 = upPair != null && !upPair.HasDecoration() && upPair.IsEntityMatchable() &&
						downPair != null && !downPair.HasDecoration() &&
						downPair.IsEntityMatchable();

		// possible pattern2:
		//     O 
		//     O 
		//     T 
		//     O 
		//     O 
		if (upPair != null) {
			// check upper if not possible.
			pairSensor = upPair.GetNeighbourTile(NeighbourDirection.TOP, TileCompareOption.ALL);
			pattern2 = pattern2 || (upPair != null && !upPair.HasDecoration() &&
									upPair.IsEntityMatchable() &&
									pairSensor != null && !pairSensor.HasDecoration() &&
									pairSensor.IsEntityMatchable()
			);
		}

		if (downPair != null) {
			// check right if not possible.
			pairSensor = downPair.GetNeighbourTile(NeighbourDirection.BOTTOM, TileCompareOption.ALL);
			pattern2 = pattern2 || (downPair != null && !downPair.HasDecoration() &&
									downPair.IsEntityMatchable() &&
									pairSensor != null && !pairSensor.HasDecoration() &&
									pairSensor.IsEntityMatchable()
			);
		}

		valid = valid ? pattern1 || pattern2 : false;
		return valid;
	}

	/// <summary>
	/// Determines whether this instance has reshuffle swap.
	/// </summary>
	/// <returns><c>true</c> if this instance has reshuffle swap; otherwise, <c>false</c>.</returns>
	public SwapTilePairList HasReshuffleSwap() {
		SwapTilePairList swapPair = null;
		bool valid = true;

		bool hasSideExt = false;
		bool hasOppositeSideExt = false;

		bool hasVerticalExt = false;
		bool hasOppositeVerticalExt = false;

		Tile switchSensor;
		Tile sidePairNeighbour;
		Tile otherSidePair;

		// The result holds three tiles: two that line up with this one and a third meant to be
		// swapped in. Horizontal lines are tried first, and vertical ones only when none was
		// found.
		valid = valid && IsEntityMatchable();

		if (valid) {
			switchSensor = null;
			sidePairNeighbour = GetNeighbourTile(NeighbourDirection.LEFT, TileCompareOption.ALL);
			otherSidePair = GetNeighbourTile(NeighbourDirection.RIGHT, TileCompareOption.ALL);

			hasSideExt = sidePairNeighbour != null && sidePairNeighbour.IsSelfValidForReshuffle();
			hasOppositeSideExt = otherSidePair != null && otherSidePair.IsSelfValidForReshuffle();

			// With both sides valid, the third tile is sought above, then below, then two to the
			// left, then two to the right.
			if (hasSideExt && hasOppositeSideExt) {
				switchSensor = GetNeighbourTile(
					NeighbourDirection.TOP, TileCompareOption.ALL);

				if (switchSensor == null ||
					!switchSensor.IsSelfValidForReshuffle()) {
					switchSensor = GetNeighbourTile(
						NeighbourDirection.BOTTOM, TileCompareOption.ALL);

					if (switchSensor == null ||
						!switchSensor.IsSelfValidForReshuffle()) {
						switchSensor = sidePairNeighbour.GetNeighbourTile(
							NeighbourDirection.LEFT, TileCompareOption.ALL);

						if (switchSensor == null ||
							!switchSensor.IsSelfValidForReshuffle()) {
							switchSensor = otherSidePair.GetNeighbourTile(
								NeighbourDirection.RIGHT, TileCompareOption.ALL);
						}
					}
				}
			} else if (hasSideExt) {
				// With only the left side valid, the line extends to two on the left, and
				// otherSidePair now holds the tile two to the left. The candidate is sought above,
				// below, then right.
				otherSidePair = sidePairNeighbour.GetNeighbourTile(NeighbourDirection.LEFT, TileCompareOption.ALL);
				hasOppositeSideExt = otherSidePair != null && otherSidePair.IsSelfValidForReshuffle();

				if (hasOppositeSideExt) {
					switchSensor = GetNeighbourTile(
						NeighbourDirection.TOP, TileCompareOption.ALL);

					if (switchSensor == null ||
						!switchSensor.IsSelfValidForReshuffle()) {
						switchSensor = GetNeighbourTile(
							NeighbourDirection.BOTTOM, TileCompareOption.ALL);

						if (switchSensor == null ||
							!switchSensor.IsSelfValidForReshuffle()) {
							switchSensor = GetNeighbourTile(
								NeighbourDirection.RIGHT, TileCompareOption.ALL);
						}
					}
				}
			} else if (hasOppositeSideExt) {
				// Mirror of the left case: sidePairNeighbour now holds the tile two to the right.
				sidePairNeighbour = otherSidePair.GetNeighbourTile(NeighbourDirection.RIGHT, TileCompareOption.ALL);
				hasSideExt = sidePairNeighbour != null && sidePairNeighbour.IsSelfValidForReshuffle();

				if (hasSideExt) {
					switchSensor = GetNeighbourTile(
						NeighbourDirection.TOP, TileCompareOption.ALL);

					if (switchSensor == null ||
						!switchSensor.IsSelfValidForReshuffle()) {
						switchSensor = GetNeighbourTile(
							NeighbourDirection.BOTTOM, TileCompareOption.ALL);

						if (switchSensor == null ||
							!switchSensor.IsSelfValidForReshuffle()) {
							switchSensor = GetNeighbourTile(
								NeighbourDirection.LEFT, TileCompareOption.ALL);
						}
					}
				}
			}

			// Without a usable candidate swapPair stays null, so the vertical search runs.
			if (switchSensor != null && switchSensor.IsSelfValidForReshuffle()) {
				swapPair = new SwapTilePairList();
				swapPair.AddPair(sidePairNeighbour, null);
				swapPair.AddPair(otherSidePair, null);
				swapPair.AddPair(switchSensor, null);
			} else {
				switchSensor = null;
			}

			if (swapPair == null) {
				sidePairNeighbour = GetNeighbourTile(NeighbourDirection.TOP, TileCompareOption.ALL);
				otherSidePair = GetNeighbourTile(NeighbourDirection.BOTTOM, TileCompareOption.ALL);

				hasVerticalExt = sidePairNeighbour != null && sidePairNeighbour.IsSelfValidForReshuffle();
				hasOppositeVerticalExt = otherSidePair != null && otherSidePair.IsSelfValidForReshuffle();

				if (hasVerticalExt && hasOppositeVerticalExt) {
					switchSensor = GetNeighbourTile(
						NeighbourDirection.LEFT, TileCompareOption.ALL);

					if (switchSensor == null ||
						!switchSensor.IsSelfValidForReshuffle()) {
						switchSensor = GetNeighbourTile(
							NeighbourDirection.RIGHT, TileCompareOption.ALL);

						if (switchSensor == null ||
							!switchSensor.IsSelfValidForReshuffle()) {
							switchSensor = sidePairNeighbour.GetNeighbourTile(
								NeighbourDirection.TOP, TileCompareOption.ALL);

							if (switchSensor == null ||
								!switchSensor.IsSelfValidForReshuffle()) {
								switchSensor = otherSidePair.GetNeighbourTile(
									NeighbourDirection.BOTTOM, TileCompareOption.ALL);
							}
						}
					}

					if (switchSensor != null && switchSensor.IsSelfValidForReshuffle()) {
						swapPair = new SwapTilePairList();
						swapPair.AddPair(sidePairNeighbour, null);
						swapPair.AddPair(otherSidePair, null);
						swapPair.AddPair(switchSensor, null);
					} else {
						switchSensor = null;
					}
				} else if (hasVerticalExt || hasOppositeVerticalExt) {
					if (hasVerticalExt) {
						otherSidePair = sidePairNeighbour.GetNeighbourTile(NeighbourDirection.TOP, TileCompareOption.ALL);
						hasOppositeVerticalExt = otherSidePair != null && otherSidePair.IsSelfValidForReshuffle();

						if (hasOppositeVerticalExt) {
							switchSensor = GetNeighbourTile(
								NeighbourDirection.LEFT, TileCompareOption.ALL);

							if (switchSensor == null ||
								!switchSensor.IsSelfValidForReshuffle()) {
								switchSensor = GetNeighbourTile(
									NeighbourDirection.RIGHT, TileCompareOption.ALL);

								if (switchSensor == null ||
									!switchSensor.IsSelfValidForReshuffle()) {
									switchSensor = GetNeighbourTile(
										NeighbourDirection.BOTTOM, TileCompareOption.ALL);
								}
							}
						}
					} else if (hasOppositeVerticalExt) {
						sidePairNeighbour = otherSidePair.GetNeighbourTile(NeighbourDirection.TOP, TileCompareOption.ALL);
						hasVerticalExt = sidePairNeighbour != null && sidePairNeighbour.IsSelfValidForReshuffle();

						if (hasVerticalExt) {
							switchSensor = GetNeighbourTile(
								NeighbourDirection.LEFT, TileCompareOption.ALL);

							if (switchSensor == null ||
								!switchSensor.IsSelfValidForReshuffle()) {
								switchSensor = GetNeighbourTile(
									NeighbourDirection.RIGHT, TileCompareOption.ALL);

								if (switchSensor == null ||
									!switchSensor.IsSelfValidForReshuffle()) {
									switchSensor = GetNeighbourTile(
										NeighbourDirection.TOP, TileCompareOption.ALL);
								}
							}
						}
					}

					if (switchSensor != null && switchSensor.IsSelfValidForReshuffle()) {
						swapPair = new SwapTilePairList();
						swapPair.AddPair(sidePairNeighbour, null);
						swapPair.AddPair(otherSidePair, null);
						swapPair.AddPair(switchSensor, null);
					}
				} else {
					sidePairNeighbour = null;
					otherSidePair = null;
					switchSensor = null;
				}
			}
		}

		return swapPair;
	}

	/// <summary>
	/// Determines whether this instance is valid for reshuffle function.
	/// </summary>
	/// <returns><c>true</c> if this instance is self valid for reshuffle; otherwise, <c>false</c>.</returns>
	public bool IsSelfValidForReshuffle() {
		return !HasDecoration() && IsEntityMatchable();
	}

	/// <summary>
	/// Checks the blocker between tile.
	/// </summary>
	/// <returns><c>true</c>, if blocker between tile was checked, <c>false</c> otherwise.</returns>
	/// <param name="other">Other.</param>
	public bool CheckBlockerBetweenTile(Tile other) {
		Vector3 myPosition1 = transform.position;
		Vector3 otherPosition1 = other.transform.position;
		myPosition1.x = otherPosition1.x;
		// The first leg runs vertically in the other tile's column from this tile's height. The
		// second runs horizontally along this tile's row. Together they trace an L through the
		// corner (other.x, this.y), and a hit on blockerMask in either leg marks a blocker.
		RaycastHit2D result1 = Physics2D.Linecast(myPosition1,
			otherPosition1, (int) _matchThreeSetting.blockerMask);

		Vector3 myPosition2 = transform.position;
		Vector3 otherPosition2 = other.transform.position;
		otherPosition2.y = myPosition2.y;
		RaycastHit2D result2 = Physics2D.Linecast(myPosition2,
			otherPosition2, (int) _matchThreeSetting.blockerMask);

		// raycast to make sure there are no blockers hull between the
		// selected tile and the first selected one.
		if (result1 || result2) {
			return true;
		}

		return false;
	}

	#endregion

	#region Matching and Swapping methods

	/// <summary>
	/// Closely related to "Make Pair" method in 3v3 classic demo.
	/// </summary>
	public void Swap(Tile other) {
		// Saved first because SetCoordinate overwrites them.
		int tmpRow = row;
		int tmpCol = column;

		SetCoordinate(other.column, other.row);
		other.SetCoordinate(tmpCol, tmpRow);
	}

	/// <summary>
	/// Checks the match soilution is found for this tile.
	/// </summary>
	/// <returns>The match.</returns>
	public Solution CheckMatch(bool includeSquare = false) {
		// Returns null, not an empty solution, for NONE or unmatchable tiles.
		if (!IsValidTile()) {
			return null;
		}

		Solution sideHalf1 = new Solution();
		Solution sideHalf2 = new Solution();
		Solution solution = new Solution();

		// sideHalf1 is the vertical line and sideHalf2 the horizontal one. Neither includes this
		// tile.
		sideHalf1.Combine(
			GetAllNeighbourTile(NeighbourDirection.TOP, TileCompareOption.SAME));
		sideHalf1.Combine(
			GetAllNeighbourTile(NeighbourDirection.BOTTOM, TileCompareOption.SAME));

		sideHalf2.Combine(
			GetAllNeighbourTile(NeighbourDirection.LEFT, TileCompareOption.SAME));
		sideHalf2.Combine(
			GetAllNeighbourTile(NeighbourDirection.RIGHT, TileCompareOption.SAME));

		// The tile can be a part of square
		if (sideHalf1.Count == 1 && sideHalf2.Count == 1 &&
			(includeSquare != false)) {
			// fit for square
			var oppDir = GetNeighbourDirection(sideHalf1[0]);
			// A square needs exactly one same neighbour vertically and one horizontally. The
			// diagonal cell is reached from the horizontal neighbour, moving in the vertical
			// neighbour's direction. With includeSquare and these counts, a missing diagonal
			// yields an empty solution.
			Tile sensorDiagonalTileMatch = sideHalf2[0].GetNeighbourTile(oppDir, TileCompareOption.SAME);

			if (sensorDiagonalTileMatch != null) {
				solution.Combine(sideHalf1);
				solution.Combine(sideHalf2);
				solution.TryToAddTile(sensorDiagonalTileMatch);
			}
		} else {
			// Two same neighbours in a line plus this tile make three. E.g. one above and one
			// below give a vertical match.
			if (sideHalf1.Count >= 2) {
				solution.Combine(sideHalf1);
			}

			if (sideHalf2.Count >= 2) {
				solution.Combine(sideHalf2);
			}
		}

		return solution;
	}

	/// <summary>
	/// Flip the tile according to the animation inside the associated Prefab
	/// object. It assume the state of flip animation going forth and/or back.
	/// </summary>
	/// <param name="firstFlip">Is it the first tile being clicked or the second?</param>
	public void Flip(bool firstFlip) {
		if (IsFlipAble()) {
			_tileAudioController.PlayFlipSound();

			if (!firstFlip) {
				IsFlipBack = true;
			}
		}
	}

	/// <summary>
	/// Internal method to get neighbour of this tile based on its direction.
	/// *see the getNeighbourTriplet(...) method as well.
	/// </summary>
	/// <returns>The target neighbour.</returns>
	/// <param name="direction">Direction.</param>
	/// <param name="distance">Distance.</param>
	/// <param name="compareOption">Compare option.</param>
	Solution GetTargetNeighbour(Vector2 direction, float distance, TileCompareOption compareOption) {
		var tileContainer = new Solution();

		Tile targetNeighbourTile = this;

		bool compareResult = false;
		// Rows grow downward: Vector2.up has direction.y 1, which gives row - 1.
		int nextColumn = column + (int) direction.x;
		int nextRow = row - (int) direction.y;
		int boardColumnCount = _matchThreeSetting.Column;
		int boardRowCount = _matchThreeSetting.Row;

		// Here, in the first case I expect the Grids[nextColumn][nextRow].tile
		// equals null when the game-board is being initialized.
		while (nextColumn >= 0 && nextColumn < boardColumnCount &&
				nextRow >= 0 && nextRow < boardRowCount) {
			// The walk stops at the first empty cell or mismatch. Cells that hold this same tile
			// are skipped.
			targetNeighbourTile = grids[nextColumn][nextRow].tile;

			if (targetNeighbourTile != this && targetNeighbourTile != null) {
				if (compareOption == TileCompareOption.ALL) {
					compareResult = true;
				} else if (compareOption == TileCompareOption.SAME) {
					if (IsMatchable() && targetNeighbourTile.IsMatchable()) {
						compareResult = IsTileSame(targetNeighbourTile);
					} else {
						compareResult = false;
					}
				} else if (compareOption == TileCompareOption.TARGET) {
					if (IsMatchable() && targetNeighbourTile.IsMatchable()) {
						compareResult = IsTargeted(targetNeighbourTile);
					} else {
						compareResult = false;
					}
				}

				if (compareResult) {
					tileContainer.Add(targetNeighbourTile);
				} else {
					break;
				}
			} else if (targetNeighbourTile == null) {
				break;
			}

			nextColumn += (int) direction.x;
			nextRow -= (int) direction.y;
		}

		return tileContainer;
	}

	/// <summary>
	/// Internal method to get neighbour of given TileData based on its direction.
	/// </summary>
	/// <returns>The target neighbour.</returns>
	/// <param name="direction">Direction.</param>
	/// <param name="distance">Distance.</param>
	/// <param name="compareOption">Compare option.</param>
	Solution GetSameNeighbourForTileData(Vector2 direction, float distance, TileData td) {
		var tileContainer = new Solution();

		// A tile that is not interactable gets an empty result. Neighbours are compared with td,
		// not with this tile's own data.
		if (IsInteractable()) {
			Tile targetNeighbourTile = this;

			bool compareResult = false;
			int nextColumn = column + (int) direction.x;
			int nextRow = row - (int) direction.y;
			int boardColumnCount = _matchThreeSetting.Column;
			int boardRowCount = _matchThreeSetting.Row;

			// Here, in the first case I expect the Grids[nextColumn][nextRow].tile
			// equals null when the game-board is being initialized.
			while (nextColumn >= 0 && nextColumn < boardColumnCount &&
					nextRow >= 0 && nextRow < boardRowCount) {
				targetNeighbourTile = grids[nextColumn][nextRow].tile;

				if (targetNeighbourTile != this && targetNeighbourTile != null) {
					if (targetNeighbourTile.IsMatchable()) {
						compareResult = td.Equals(targetNeighbourTile.tileData);
					} else {
						compareResult = false;
					}

					if (compareResult) {
						tileContainer.Add(targetNeighbourTile);
					} else {
						break;
					}
				} else if (targetNeighbourTile == null) {
					break;
				}

				nextColumn += (int) direction.x;
				nextRow -= (int) direction.y;
			}
		}

		return tileContainer;
	}

	public int GetSolutionAvailable() {
		Solution sideHalf1 = new Solution();
		Solution sideHalf2 = new Solution();
		Solution solution = new Solution();

		// TARGET counts tiles that hold this tile's flip pair.
		sideHalf1.Combine(GetAllNeighbourTile(NeighbourDirection.TOP, TileCompareOption.TARGET));
		sideHalf1.Combine(GetAllNeighbourTile(NeighbourDirection.BOTTOM, TileCompareOption.TARGET));

		sideHalf2.Combine(GetAllNeighbourTile(NeighbourDirection.LEFT, TileCompareOption.TARGET));
		sideHalf2.Combine(GetAllNeighbourTile(NeighbourDirection.RIGHT, TileCompareOption.TARGET));

		if (sideHalf1.Count >= 2) {
			solution.Combine(sideHalf1);
		}

		if (sideHalf2.Count >= 2) {
			solution.Combine(sideHalf2);
		}

		return solution.Count;
	}

	/// <summary>
	/// Checks the swap solution availability for a Tile in Carrot Fever.
	/// </summary>
	/// <returns>The swap solution availability.</returns>
	public virtual int GetSwapSolutionAvailable(out Tile pair) {
		Solution comboSolution = new Solution();
		NeighbourDirection direction;
		NeighbourDirection selectedDirection = NeighbourDirection.TOP;
		Solution tmp;

		direction = NeighbourDirection.TOP;
		tmp = GetSwapSolutionForDirection(direction);
		// The comparison is strict, so on a tie the earlier direction wins, in the order TOP,
		// BOTTOM, LEFT, RIGHT.
		if (tmp != null &&
			comboSolution.Count < tmp.Count) {
			comboSolution = tmp;
			selectedDirection = direction;
		}

		direction = NeighbourDirection.BOTTOM;
		tmp = GetSwapSolutionForDirection(direction);
		if (tmp != null &&
			comboSolution.Count < tmp.Count) {
			comboSolution = tmp;
			selectedDirection = direction;
		}

		direction = NeighbourDirection.LEFT;
		tmp = GetSwapSolutionForDirection(direction);
		if (tmp != null &&
			comboSolution.Count < tmp.Count) {
			comboSolution = tmp;
			selectedDirection = direction;
		}

		direction = NeighbourDirection.RIGHT;
		tmp = GetSwapSolutionForDirection(direction);
		if (tmp != null &&
			comboSolution.Count < tmp.Count) {
			comboSolution = tmp;
			selectedDirection = direction;
		}

		// pair is null when no direction gives a solution.
		if (comboSolution.Count > 0) {
			pair = GetNeighbourTile(selectedDirection, TileCompareOption.ALL);
		} else {
			pair = null;
		}

		return comboSolution.Count;
	}

	/// <summary>
	/// Get the swap solution for a give Tile object and its neighbour in a specified
	/// direction <i>direction</i>.
	/// </summary>
	/// <param name="direction">Direction.</param>
	public Solution GetSwapSolutionForDirection(NeighbourDirection direction) {
		Solution forVertical = new Solution();
		Solution forHorizontal = new Solution();
		Solution tmpSolution = new Solution();

		Tile pair = GetNeighbourTile(direction, TileCompareOption.ALL);

		if (pair != null) {
			if (pair.IsInteractable()) {
				// The pair is scanned as if this tile sat in its cell, and the side facing back
				// toward this tile is skipped. E.g. for TOP the pair's BOTTOM is this tile, so
				// vertically only the pair's TOP is scanned.
				if (direction != NeighbourDirection.BOTTOM) {
					forVertical.Combine(
						pair.GetSameNeighbourForTileDataWithDirection(
							NeighbourDirection.TOP, tileData));
				}

				if (direction != NeighbourDirection.TOP) {
					forVertical.Combine(
						pair.GetSameNeighbourForTileDataWithDirection(
							NeighbourDirection.BOTTOM, tileData));
				}

				if (forVertical.Count >= 2) {
					tmpSolution.Combine(forVertical);
				}

				if (direction != NeighbourDirection.RIGHT) {
					forHorizontal.Combine(
						pair.GetSameNeighbourForTileDataWithDirection(
							NeighbourDirection.LEFT, tileData));
				}

				if (direction != NeighbourDirection.LEFT) {
					forHorizontal.Combine(
						pair.GetSameNeighbourForTileDataWithDirection(
							NeighbourDirection.RIGHT, tileData));
				}

				if (forHorizontal.Count >= 2) {
					tmpSolution.Combine(forHorizontal);
				}

				// Empty when no line reaches two. Null when there is no neighbour or it is not
				// interactable.
				return tmpSolution;
			}
		} else {
			return null;
		}

		return null;
	}

	/// <summary>
	/// Get the swap solution for a specific tile based on the tile data.
	/// </summary>
	/// <param name="td">Td.</param>
	public Solution GetSameNeighbourForTileData(TileData td) {
		Solution forVertical = new Solution();
		Solution forHorizontal = new Solution();
		Solution tmpSolution = new Solution();

		forVertical.Combine(GetSameNeighbourForTileDataWithDirection(NeighbourDirection.TOP, td));
		forVertical.Combine(GetSameNeighbourForTileDataWithDirection(NeighbourDirection.BOTTOM, td));

		if (forVertical.Count >= 2) {
			tmpSolution.Combine(forVertical);
		}

		forHorizontal.Combine(GetSameNeighbourForTileDataWithDirection(NeighbourDirection.LEFT, td));
		forHorizontal.Combine(GetSameNeighbourForTileDataWithDirection(NeighbourDirection.RIGHT, td));

		if (forHorizontal.Count >= 2) {
			tmpSolution.Combine(forHorizontal);
		}

		return tmpSolution;
	}

	/// <summary>
	/// Get the swap solution for a specific tile based on the tile data.
	/// </summary>
	/// <param name="direction">Direction.</param>
	/// <param name="td">Td.</param>
	public Solution GetSameNeighbourForTileDataWithDirection(NeighbourDirection direction, TileData td) {
		Solution segment = new Solution();

		switch (direction) {
			case NeighbourDirection.TOP:
				segment = GetSameNeighbourForTileData(Vector2.up,
					System.Math.Abs(_matchThreeSetting.tileGap.y) * _matchThreeSetting.Row, td);
				break;

			case NeighbourDirection.BOTTOM:
				segment = GetSameNeighbourForTileData(Vector2.down,
					System.Math.Abs(_matchThreeSetting.tileGap.y) * _matchThreeSetting.Row, td);
				break;

			case NeighbourDirection.LEFT:
				segment = GetSameNeighbourForTileData(Vector2.left,
					System.Math.Abs(_matchThreeSetting.tileGap.x) * _matchThreeSetting.Column, td);
				break;

			case NeighbourDirection.RIGHT:
				segment = GetSameNeighbourForTileData(Vector2.right,
					System.Math.Abs(_matchThreeSetting.tileGap.x) * _matchThreeSetting.Column, td);
				break;
		}

		return segment;
	}

	/// <summary>
	/// This method is the base for all methods that relates to its neighbour.
	/// In 3v3 classic demo, the behaviour is determine based on the explosive
	/// type or Booster type.
	/// </summary>
	/// <returns>The all neighbour tile.</returns>
	/// <param name="direction">Direction.</param>
	/// <param name="tileCompareOption">Tile compare option.</param>
	public Solution GetAllNeighbourTile(NeighbourDirection direction, TileCompareOption tileCompareOption) {
		Solution segment = new Solution();

		switch (direction) {
			case NeighbourDirection.TOP:
				segment = GetTargetNeighbour(Vector2.up,
					System.Math.Abs(_matchThreeSetting.tileGap.y) * _matchThreeSetting.Row, tileCompareOption);
				break;

			case NeighbourDirection.BOTTOM:
				segment = GetTargetNeighbour(Vector2.down,
					System.Math.Abs(_matchThreeSetting.tileGap.y) * _matchThreeSetting.Row, tileCompareOption);
				break;

			case NeighbourDirection.LEFT:
				segment = GetTargetNeighbour(Vector2.left,
					System.Math.Abs(_matchThreeSetting.tileGap.x) * _matchThreeSetting.Column, tileCompareOption);
				break;

			case NeighbourDirection.RIGHT:
				segment = GetTargetNeighbour(Vector2.right,
					System.Math.Abs(_matchThreeSetting.tileGap.x) * _matchThreeSetting.Column, tileCompareOption);
				break;
		}

		return segment;
	}

	/// <summary>
	/// This method is similar with GetAllNeighbourTile, but will only return
	/// the most relevant one (only one, inccording to its list index).
	/// </summary>
	/// <returns>The neighbour tile.</returns>
	/// <param name="direction">Direction.</param>
	/// <param name="tileCompareOption">Tile compare option.</param>
	public Tile GetNeighbourTile(NeighbourDirection direction, TileCompareOption tileCompareOption) {
		var neighbours = GetAllNeighbourTile(direction, tileCompareOption);

		if (neighbours.Count > 0) {
			// The first entry is the nearest tile in that direction.
			return neighbours[0];
		}

		return null;
	}

	/// <summary>
	/// Gets the neighbour direction relative to the given other.
	/// *This is inspired by 'matchdirection' variable in the classic Match#3 demo project.
	/// </summary>
	/// <returns>The neighbour direction.</returns>
	/// <param name="other">Other.</param>
	public NeighbourDirection GetNeighbourDirection(Tile other) {
		if (IsAdjacentWith(other)) {
			// Rows decrease upward, so a row difference of -1 is TOP.
			if (other.row - row == -1) {
				return NeighbourDirection.TOP;
			}

			if (other.row - row == 1) {
				return NeighbourDirection.BOTTOM;
			}

			if (other.column - column == -1) {
				return NeighbourDirection.LEFT;
			}

			if (other.column - column == 1) {
				return NeighbourDirection.RIGHT;
			}
		}

		// SELF for tiles that are not adjacent. It is also returned for multi-cell adjacency where
		// the origins differ by more than one.
		return NeighbourDirection.SELF;
	}

	/// <summary>
	/// Slightly similar with the method GatherAdjacentTiles in the classic
	/// demo.
	/// </summary>
	/// <returns>The adjacent tiles.</returns>
	public List<Tile> GetAdjacentTiles(TileCompareOption compareOption = TileCompareOption.ALL) {
		var solution = new List<Tile>();
		var tmp = GetNeighbourTile(NeighbourDirection.TOP, compareOption);

		if (tmp != null) {
			solution.Add(tmp);
		}

		tmp = GetNeighbourTile(NeighbourDirection.BOTTOM, compareOption);

		if (tmp != null) {
			solution.Add(tmp);
		}

		tmp = GetNeighbourTile(NeighbourDirection.LEFT, compareOption);

		if (tmp != null) {
			solution.Add(tmp);
		}

		tmp = GetNeighbourTile(NeighbourDirection.RIGHT, compareOption);

		if (tmp != null) {
			solution.Add(tmp);
		}

		return solution;
	}

	/// <summary>
	/// Determines whether any of the AdjacentTiles contains explosive the specified tiles.
	/// </summary>
	/// <returns><c>true</c> if any of the adjacent tiles contains explosive the specified tiles; otherwise, <c>false</c>.</returns>
	public bool IsAdjacentTilesContainExplosive() {
		var neighbours = GetAdjacentTiles();

		for (int i = 0; i < neighbours.Count; i++) {
			if (neighbours[i].IsExplosive) {
				return true;
			}
		}

		return false;
	}

	#endregion

	#region Interface of IImportantGrid

	/// <summary>
	/// Determines if this instance is in goal the specified progress.
	/// This instance is not in goal if all goals have been filled to its
	/// 'target' and are saved.
	/// </summary>
	/// <returns><c>true</c> if this instance is in goal the specified progress; otherwise, <c>false</c>.</returns>
	/// <param name="progress">Progress.</param>
	public virtual bool IsInGoal(List<GoalProgress> progress) {
		for (int i = progress.Count, j = 0; j < i; j++) {
			if (progress[j].goal.dataTarget.Equals(tileData)) {
				return true;
			}
		}

		return false;
	}

	public virtual GridTile GetImportantTargetGrid(List<GridTile> excludedGrids) {
		// The tile itself can be an explosive for instance
		return grid;
	}
	
	public void Reshuffle_GrowShrinkAnimation(bool shrink) {
		StartCoroutine(Reshuffle_GrowShrinkAnimationCoroutine(shrink));
	}

	IEnumerator Reshuffle_GrowShrinkAnimationCoroutine(bool shrink) {
		Vector3 origin = Vector3.one;
		Vector3 target = Vector3.zero;

		// Shrinking scales from 1 to 0, growing from 0 to 1.
		if (!shrink) {
			origin = Vector3.zero;
			target = Vector3.one;
		}

		float timer = 0f;
		while (timer < 1f) {
			// Normalized timer as in GatherAnimation. The clamp keeps the last Slerp at exactly 1.
			timer += Time.deltaTime / _matchThreeSetting.reshuffleShrinkAnimationDuration;
			if (timer > 1f) {
				timer = 1f;
			}

			transform.localScale = Vector3.Slerp(origin, target, timer);

			yield return null;
		}

		transform.localScale = target;
	}

	#endregion
}
