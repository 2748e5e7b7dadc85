/*
 * One cell of the match-three board. It holds grid data, a stack of grid decorations and at most
 * one tile, and while pulling is enabled it tries to pull a tile from above on every physics step.
 * FixedUpdate calls RequestTile, which tries sources in a fixed order: precious diagonal sources,
 * then the cell above or its spawner, then the upper diagonals. If none of them can feed the cell,
 * it is marked numb. Tiles change hands through RequestTileFromOtherGrid, RequestedBy, SetTile and
 * AssignTile, which keep the board pool's filled-cell and expected-tile counters in step. Pulling
 * pauses through a counted stack while the game explodes or runs special effects, and neighbour
 * lookups walk the shared grids array, optionally following spawner and receiver links.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zenject;
using Fentaza.Dreamscapes;

public class GridTile : EntityBehaviour, IImportantGrid {
    /// <summary>
    /// All board services come through this one injected container, and the properties below only
    /// forward to its fields, so each read sees whatever the container holds at that moment.
    /// </summary>
    [Inject] private GridInjectContainer gridInjectContainer;
    private BoardPool _boardPool { get { return gridInjectContainer._boardPool; } }
    private MatchThreeBoard grids { get { return gridInjectContainer.grids; } }
    private MatchThreeSetting _matchThreeSetting { get { return gridInjectContainer._matchThreeSetting; } }
    private MatchThreeAssets _matchThreeAsset { get { return gridInjectContainer._matchThreeAsset; } }
    private GridSignal _gridDespawnedSignal { get { return gridInjectContainer._gridDespawnedSignal; } }
    private GameStateBeforeSignal _gameStateBeforeSignal { get { return gridInjectContainer._gameStateBeforeSignal; } }
    private GameStateSignal _gameStateAfterSignal { get { return gridInjectContainer._gameStateAfterSignal; } }
    private BookKeepingMatchThreeData _bookKeepingMatchThreeData { get { return gridInjectContainer._bookKeepingMatchThreeData; } }

    protected Collider2D _collider2D;
    protected SpriteRenderer _spriteRenderer;
    protected GridBorder _gridBorder;

    /// <summary>
    /// The last entry acts as the topmost decoration, and only that entry is combined with the grid
    /// data when interactability, movability and the collider are decided.
    /// </summary>
    public List<GridDecoration> gridDecorationList { get; protected set; }
    /// <summary>
    /// Held false whenever pullStack is above zero; FixedUpdate only requests tiles while this is
    /// true.
    /// </summary>
    protected bool enablePull = true;
    public ITileReceiver tileReceiver;
    public ITileSpawner tileSpawner;

    /// <summary>
    /// Set when no source above or diagonally above can feed this empty cell; numb cells lower the
    /// pool's expected tile count and are skipped as sources by the cells beneath them.
    /// </summary>
    public bool isNumb { get; protected set; }
    /// <summary>
    /// When true, RequestTileFromOtherGrid refuses to take this cell's tile.
    /// </summary>
    public bool lockPull;

    /// <summary>
    /// Set on a source cell when a lower diagonal neighbour pulls its tile: LEFT from that
    /// neighbour's top-left check, RIGHT from its top-right check.
    /// </summary>
    public PullDirection lastPulledDirection;
    /// <summary>
    /// Set on the pulling cell to the side its last diagonal tile came from, and read to alternate
    /// between the top-left and top-right sources.
    /// </summary>
    public PullDirection lastPullDirection;

    /// <summary>
    /// The getter returns null before entity data is attached, while the setter needs
    /// entityBehaviourData to exist.
    /// </summary>
    public GridData gridData {
        get {
            return entityBehaviourData != null ? (GridData)entityBehaviourData.entityData : null;
        }

        set {
            entityBehaviourData.entityData = value;
        }
    }

    public int row {
        get {
            return entityBehaviourData.row;
        }

        set {
            entityBehaviourData.row = value;
        }
    }

    public int column {
        get {
            return entityBehaviourData.col;
        }

        set {
            entityBehaviourData.col = value;
        }
    }
    public bool IsSpawner { get { return tileSpawner != null; } }
    public bool IsReceiver { get { return tileReceiver != null; } }

    /// <summary>
    /// Cells without a receiver always allow diagonal pulls; receivers defer to their own setting.
    /// </summary>
    public virtual bool ValidDiagonal { get { return !IsReceiver || tileReceiver.ValidPullDiaognal; } }

    public virtual bool CanBePulled { get { return IsMoveAble(); } }

    [HeaderAttribute("Tile")]
    public Tile tile;
    /// <summary>
    /// Set by SetTile as soon as a tile is handed to this cell and cleared by SetTile(null).
    /// RequestTile stops pulling once it is set, and a cell below may take it over while tile is
    /// still null.
    /// </summary>
    public Tile targetTile;

    /// <summary>
    /// Marks a cell whose content MoveTileAndGridDecoratorsTo already overwrote, so a later move
    /// out of it forwards oldTile and oldGridDecorators instead of the current content.
    /// </summary>
    [HideInInspector] public bool IsMoved;
    protected Tile oldTile;
    protected List<GridDecoration> oldGridDecorators;
    /// <summary>
    /// Number of outstanding pull disables; see SetEnablePull.
    /// </summary>
    protected int pullStack;

    /// <summary>
    /// Caches the components and creates the decoration list, which SetGridData and the decoration
    /// methods read without null checks.
    /// </summary>
    protected virtual void Awake() {
        _collider2D = GetComponent<Collider2D>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _gridBorder = GetComponent<GridBorder>();
        gridDecorationList = new List<GridDecoration>();
    }

    /// <summary>
    /// Subscribes to both game state signals; OnDestroy removes the same handlers so a destroyed
    /// cell is no longer called.
    /// </summary>
    protected virtual void Start() {
        _gameStateBeforeSignal.Listen(OnGameStateBeforeChanged);
        _gameStateAfterSignal.Listen(OnGameStateChanged);
    }

    /// <summary>
    /// Runs the pull logic once per physics step, and only while pulling is enabled.
    /// </summary>
    void FixedUpdate() {
        if (enablePull) {
            RequestTile();
        }
    }

    void OnDestroy() {
        _gameStateBeforeSignal.Unlisten(OnGameStateBeforeChanged);
        _gameStateAfterSignal.Unlisten(OnGameStateChanged);
    }

    /// <summary>
    /// Called before a state change with the state being left, so leaving an explode or
    /// special-effect state releases one pull disable.
    /// </summary>
    void OnGameStateBeforeChanged(GameState gameState, GameState nextGameState) {
        if (gameState == GameState.ON_EXPLODE || gameState == GameState.ON_SPECIAL_EFFECT) {
            SetEnablePull(true, true);
        }
    }

    /// <summary>
    /// Entering an explode or special-effect state adds one pull disable. Going straight from one
    /// of these states to the other releases one and adds one, leaving the count unchanged.
    /// </summary>
    void OnGameStateChanged(GameState newGameState) {
        if (newGameState == GameState.ON_EXPLODE || newGameState == GameState.ON_SPECIAL_EFFECT) {
            SetEnablePull(false, true);
        }
    }

    /// <summary>
    /// Compares by reference with the shared none asset; cells using it are hidden, not clickable,
    /// and skipped by neighbour walks unless includeNone is set.
    /// </summary>
    public bool IsNone() {
        return gridData == _matchThreeAsset.gridNone;
    }

    /// <summary>
    /// Only swaps the sprite; unlike SetGridData it leaves the renderer state, collider and border
    /// untouched.
    /// </summary>
    public virtual void SetGridEntityData(EntityBehaviourData enData) {
        SetEntityData(enData);
        if (!IsNone() && gridData != null) {
            _spriteRenderer.sprite = gridData.dataSprite;
        }
    }

    /// <summary>
    /// Passes column + row to GetSprite, so cells on the same anti-diagonal pass the same value:
    /// for example, (2,3) and (4,1) both pass 5. Call it after the coordinates are set. A none cell
    /// is hidden and its collider disabled.
    /// </summary>
    public void SetGridData(GridData gridData) {

        entityBehaviourData.entityData = gridData;
        if (!IsNone()) {
            _spriteRenderer.enabled = true;
            _spriteRenderer.sprite = gridData.GetSprite(column + row);
            _spriteRenderer.sortingOrder = gridData.sortingIndex;
            _collider2D.enabled = gridData.interactable;
            if (gridData.borderData != null) {
                _gridBorder.SetBorder(gridData.borderData);
            }
        } else {
            _collider2D.enabled = false;
            _spriteRenderer.enabled = false;
        }
    }

    public void AddGridDecoration(GridDecoration gd) {
        // The collider is enabled if either the grid or the newly added decoration is
        // interactable; earlier decorations are not reconsidered.
        _collider2D.enabled = gridData.interactable || gd.gridDecorationData.interactable;
        gridDecorationList.Add(gd);
    }

    /// <summary>
    /// Takes over the given list object itself, so the caller and this cell share one list
    /// instance. Each decoration is reparented keeping its world position and then animated here or
    /// snapped. The topmost decoration and the grid data decide the collider, and an empty list
    /// leaves the collider as it was.
    /// </summary>
    public void SetGridDecorations(List<GridDecoration> gdList, bool animate) {
        gridDecorationList = gdList;
        int count = gridDecorationList.Count;
        for (int i = 0; i < count; i++) {
            gridDecorationList[i].transform.SetParent(transform, true);
            if (animate) {
                gridDecorationList[i].MoveToTargetPosition(transform.position);
            } else {
                gridDecorationList[i].transform.localPosition = Vector3.zero;
            }

        }

        if (gridDecorationList.Count > 0) {
            _collider2D.enabled = gridData.interactable || gridDecorationList[count - 1].gridDecorationData.interactable;
        }
    }

    public bool HasDestroyableGridDecoration() {
        GridDecoration gridDecoration = gridDecorationList.Find(x => x.IsDestroyable);
        return gridDecoration != null;
    }

    public bool HasTileDecoration() {
        // Tile decorations make Despawn refuse; a missing decoration list counts as none.
        return HasTile() && tile.tileDecorations != null && tile.tileDecorations.Count > 0;
    }

    /// <summary>
    /// Counted disable: each pull=false call with addStack adds one, each pull=true call removes
    /// one, and pulling resumes only at zero. For example, two disables then one enable leave
    /// pullStack at 1 and enablePull false; a second enable brings it to 0 and true. The board-wide
    /// total moves with it.
    /// </summary>
    public void SetEnablePull(bool pull, bool addStack = true) {
        if (addStack) {
            if (!pull) {
                pullStack++;
                _bookKeepingMatchThreeData.totalPullStack++;
            } else {
                pullStack--;
                _bookKeepingMatchThreeData.totalPullStack--;
                // Clamped at zero so an extra enable cannot leave the count negative.
                if (pullStack < 0) {
                    Debug.Log("this may not happen");
                    pullStack = 0;
                }
            }
        }
        // With addStack false, pull=true only takes effect if no disable is still held.
        if (pullStack == 0 && pull != false) {
            enablePull = pull;
        } else {
            enablePull = false;
        }
    }

    /// <summary>
    /// Returns false while the tile carries decorations. Otherwise it clears the tile unless
    /// gridOnly is set, removes the topmost destroyable decoration, and returns true even if there
    /// was none.
    /// </summary>
    public bool Despawn(bool gridOnly = false) {
        if (!HasTileDecoration()) {
            if (!gridOnly) {
                SetTile(null);
            }
            DespawnLastDecoration();
            return true;
        }
        return false;
    }

    public void DespawnLastDecoration() {
        int count = gridDecorationList.Count;
        if (count > 0) {
            GridDecoration latestGridDecor = null;
            // Searches from the end so the topmost destroyable decoration is found first.
            for (int i = count - 1; i >= 0; i--) {
                if(gridDecorationList[i].IsDestroyable){
                    latestGridDecor = gridDecorationList[i];
                    break;
                }
            }

            // The decoration is removed from the list only if TryDestroyDecoration succeeds, but
            // the despawn signal fires whenever one was found, so a decoration that survives the
            // hit still reports it.
            if (latestGridDecor != null) {
                if (latestGridDecor.TryDestroyDecoration()) {
                    gridDecorationList.Remove(latestGridDecor);
                }
                _gridDespawnedSignal.Fire(this);
            }
        }
    }

    /// <summary>
    /// Manhattan distance: from column 2, row 3 to column 5, row 1 gives 3 + 2 = 5.
    /// </summary>
    public int GetGridDistance(GridTile other) {
        return Mathf.Abs(other.row - row) + Mathf.Abs(other.column - column);
    }

    /// <summary>
    /// Moves the cell to the world position the settings give for its new coordinates.
    /// </summary>
    public void SetCoordinate(int column, int row) {
        this.column = column;
        this.row = row;
        transform.position = _matchThreeSetting.GetTilePosition(this.column, this.row);
    }

    /// <summary>
    /// Only a real change touches the pool: becoming numb lowers expectedTileCount by one and
    /// leaving numb raises it, while init sets the flag without adjusting the count.
    /// </summary>
    public void SetNumb(bool isNumb, bool init = false) {
        if (this.isNumb != isNumb) {
            this.isNumb = isNumb;

            if (!init) {
                if (this.isNumb) {
                    _boardPool.expectedTileCount--;
                } else {
                    _boardPool.expectedTileCount++;
                }
            }
        }
    }

    public Solution CheckMatch(bool includeSquare = false) {
        // Returns null for an empty or none cell.
        if (HasTile() && !IsNone()) {
            return tile.CheckMatch(includeSquare);
        }

        return null;
    }

    /// <summary>
    /// The topmost decoration can make an otherwise non-interactable grid interactable, and a
    /// present tile must also be interactable.
    /// </summary>
    public bool IsInteractable() {
        bool gridInteract = gridData.interactable;
        if (gridDecorationList.Count > 0) {
            gridInteract |= gridDecorationList[gridDecorationList.Count - 1].gridDecorationData.interactable;
        }
        if (HasTile()) {
            return tile.IsInteractable() && gridInteract;
        }
        return gridInteract;
    }

    public virtual bool HasTile() {
        return tile != null;
    }

    public bool HasTargetTile() {
        return targetTile != null;
    }

    /// <summary>
    /// With includeTeleporter, a spawner counts its linked top grid and a receiver its linked
    /// bottom grid as adjacent. Otherwise adjacency is a Manhattan distance of exactly 1, which
    /// excludes diagonals.
    /// </summary>
    public bool IsGridAdjacent(GridTile other, bool includeTeleporter = false) {
        if (other != null) {
            if (includeTeleporter) {
                if (IsSpawner) {
                    if (other.Equals(tileSpawner.TopGrid)) {
                        return true;
                    }
                } else if (IsReceiver) {
                    if (other.Equals(tileReceiver.BottomGrid)) {
                        return true;
                    }
                }
            }
            return Mathf.Abs(column - other.column) + Mathf.Abs(row - other.row) == 1;
        }
        return false;
    }

    public bool IsGridAdjacentDiagonal(GridTile other) {
        // True only for the four diagonal cells: for (3,4), that is (2,3), (4,3), (2,5) and (4,5).
        return Mathf.Abs(column - other.column) == 1 && Mathf.Abs(row - other.row) == 1;
    }

    /// <summary>
    /// The topmost decoration can make the grid moveable, and includeGridDecoration false uses the
    /// grid data alone. gridOnly ignores the tile; otherwise an occupied cell is moveable only if
    /// its tile is.
    /// </summary>
    public virtual bool IsMoveAble(bool gridOnly = false, bool includeGridDecoration = true) {
        bool gridMoveable = gridData.moveable;
        if (includeGridDecoration && gridDecorationList.Count > 0) {
            gridMoveable |= gridDecorationList[gridDecorationList.Count - 1].gridDecorationData.moveable;
        }
        if (HasTile() && !gridOnly) {
            return tile.IsMoveable() && gridMoveable;
        }
        return gridMoveable;
    }

    public void SetTileSpawner(ITileSpawner tileSpawner) {
        this.tileSpawner = tileSpawner;
    }

    public void SetTileReceiver(ITileReceiver tileReceiver) {
        this.tileReceiver = tileReceiver;
    }

    #region LOGIC_GRID
    #region REQUEST_TILE
    /// <summary>
    /// Primary logic for tile pull every frame
    /// </summary>
    protected virtual void RequestTile() {
        // Only a moveable cell that has no tile handed to it looks for a source.
        if (!HasTargetTile() && IsMoveAble()) {
            CheckOtherGrid();
        }
    }

    /// <summary>
    /// Any check returning true clears numb and stops the chain, and only when every check fails
    /// does CheckNumb decide whether the cell goes numb.
    /// </summary>
    protected virtual void CheckOtherGrid() {
        if (CheckDiagonalPreciousGrid(NeighbourDirection.LEFT)) {
            SetNumb(false);
        } else if (CheckDiagonalPreciousGrid(NeighbourDirection.RIGHT)) {
            SetNumb(false);
        } else if (CheckTopGrid()) {
            SetNumb(false);
        } else if (CheckTopLeftGrid()) {
            SetNumb(false);
        } else if (CheckTopRightGrid()) {
            SetNumb(false);
        } else {
            CheckNumb();
        }
    }

    protected virtual bool IsValidToPull(GridTile other) {
        // Vertical pulls need a directly adjacent, pullable source; WayoutGrid narrows this
        // further.
        return IsGridAdjacent(other) && other.CanBePulled;
    }

    /// <summary>
    /// Handles a side neighbour that is immovable and empty. The cell above it is diagonal to this
    /// one, and a precious tile there is pulled at once, locked against straight pulls. Other tiles
    /// are left to the later checks.
    /// </summary>
    protected bool CheckDiagonalPreciousGrid(NeighbourDirection horizontalDirection) {
        GridTile left = GetNeighbourGridFromArray(horizontalDirection);
        if (left == null) return false;

        if (!left.IsMoveAble() && !left.HasTile()) {
            GridTile otherTop = left.GetNeighbourGridFromArray(NeighbourDirection.TOP);
            if (otherTop == null) return false;

            bool valid = IsGridAdjacentDiagonal(otherTop) && otherTop.HasTile() && otherTop.IsMoveAble() && !otherTop.isNumb && otherTop.ValidDiagonal;
            if (valid && otherTop.tile.tileData.isPrecious) {
                return RequestTileFromOtherGrid(otherTop, false, true);
            }
        }
        return false;
    }

    /// <summary>
    /// A spawner asks its spawner for a new tile. Otherwise the cell directly above must be
    /// adjacent, pullable and not numb, and includeTargetTile lets this cell take over a tile that
    /// is only reserved for that cell.
    /// </summary>
    protected bool CheckTopGrid() {
        if (IsSpawner) {
            return IsMoveAble() && tileSpawner.RespawnTileForGrid(this);
        } else {
            GridTile other = GetNeighbourGridFromArray(NeighbourDirection.TOP);
            if (other != null) {
                bool valid = IsValidToPull(other) && !other.isNumb;
                return valid && RequestTileFromOtherGrid(other, true);
            }
        }
        return false;
    }

    /// <summary>
    /// Diagonal pull from the top-left cell. valFirst asks whether that cell is a usable diagonal
    /// feeder, and valid additionally needs it to hold a tile.
    /// </summary>
    protected bool CheckTopLeftGrid() {
        GridTile topGrid = GetNeighbourGridFromArray(NeighbourDirection.TOP);

        if (topGrid != null) {
            GridTile grid = topGrid.GetNeighbourGridFromArray(NeighbourDirection.LEFT);

            if (grid != null) {
                bool valFirst = grid.IsMoveAble() && !grid.isNumb && grid.ValidDiagonal;

                bool valid = IsGridAdjacentDiagonal(grid) && grid.HasTile() && valFirst;
                if (valid) {
                    GridTile sideCheck = topGrid.GetNeighbourGridFromArray(NeighbourDirection.RIGHT);
                    if (sideCheck != null && sideCheck.CanBePulled && !sideCheck.isNumb  && sideCheck.ValidDiagonal) {

                        // If both upper diagonals could feed this cell and the last diagonal pull
                        // came from the left, returning false lets CheckTopRightGrid take this
                        // turn, so the sources alternate.
                        if (lastPullDirection == PullDirection.LEFT) {
                            return false;
                        }
                    }

                    GridTile other = GetNeighbourGrid(NeighbourDirection.LEFT);
                    if (other != null) {
                        // The cell to the left sits directly under the source, so if it is empty
                        // and moveable the tile can fall straight into it; returning true makes
                        // this cell wait instead.
                        if (other.IsMoveAble(true) && !other.HasTile()) {
                            return true;
                        }
                        // Two cells to the left: if that cell is empty, the source's
                        // lastPulledDirection is LEFT and nothing above it can be pulled, this
                        // cell also yields and waits.
                        GridTile oneField = other.GetNeighbourGrid(NeighbourDirection.LEFT);
                        if (oneField != null && oneField.IsMoveAble() && !oneField.HasTile()) {
                            if (grid.lastPulledDirection == PullDirection.LEFT) {
                                GridTile twoField = oneField.GetNeighbourGrid(NeighbourDirection.TOP);
                                bool isThereSomebody = twoField != null && twoField.CanBePulled && !twoField.isNumb;
                                if (!isThereSomebody)
                                    return true;
                            }
                        }
                    }
                    
                    // The callback only runs when a handover starts, just before RequestedBy.
                    // setTileLockPull keeps the moving tile from being taken by a straight pull.
                    return RequestTileFromOtherGrid(grid, false, true, () => { grid.lastPulledDirection = PullDirection.LEFT; lastPullDirection = PullDirection.LEFT; } );
                } else if (valFirst) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Mirrors CheckTopLeftGrid for the top-right source, with LEFT and RIGHT swapped.
    /// </summary>
    protected bool CheckTopRightGrid() {
        GridTile topGrid = GetNeighbourGridFromArray(NeighbourDirection.TOP);
        if (topGrid != null) {
            GridTile grid = topGrid.GetNeighbourGridFromArray(NeighbourDirection.RIGHT);
            if (grid != null) {
                bool valFirst = grid.IsMoveAble() && !grid.isNumb && grid.ValidDiagonal;

                bool valid = IsGridAdjacentDiagonal(grid) && grid.HasTile() && valFirst;
                if (valid) {
                    GridTile sideCheck = topGrid.GetNeighbourGridFromArray(NeighbourDirection.LEFT);
                    if (sideCheck != null && sideCheck.CanBePulled && !sideCheck.isNumb  && sideCheck.ValidDiagonal) {

                        if (lastPullDirection == PullDirection.RIGHT) {
                            return false;
                        }
                    }

                    GridTile other = GetNeighbourGrid(NeighbourDirection.RIGHT);

                    if (other != null) {
                        if (other.IsMoveAble(true) && !other.HasTile()) {
                            return true;
                        }
                        GridTile oneField = other.GetNeighbourGrid(NeighbourDirection.RIGHT);
                        if (oneField != null && oneField.IsMoveAble() && !oneField.HasTile()) {
                            if (grid.lastPulledDirection == PullDirection.RIGHT) {
                                GridTile twoField = oneField.GetNeighbourGrid(NeighbourDirection.TOP);
                                bool isThereSomebody = twoField != null && twoField.CanBePulled && !twoField.isNumb;
                                if (!isThereSomebody)
                                    return true;
                            }
                        }
                    }

                    return RequestTileFromOtherGrid(grid, false, true, () => { grid.lastPulledDirection = PullDirection.RIGHT; lastPullDirection = PullDirection.RIGHT; });
                } else if (valFirst) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Decides numbness only for an empty cell that is not already numb; a numb cell stays numb
    /// until a source check in CheckOtherGrid succeeds. Each early return means something could
    /// still feed the cell. Because the neighbours' numb flags are read, numbness can spread down a
    /// column of empty cells.
    /// </summary>
    public void CheckNumb() {
        if (HasTile()) {
            SetNumb(false);
        } else if (!isNumb) {
            bool valTop = false;
            bool valLeft = false;
            bool valRight = false;

            GridTile otherOne;
            GridTile other = GetNeighbourGridFromArray(NeighbourDirection.TOP);
            if (other != null && IsValidToPull(other) && !other.isNumb && !CheckBlockerBetweenGrid(other)) {
                valTop = true;
                return;
            }

            if (other != null) {
                otherOne = other.GetNeighbourGridFromArray(NeighbourDirection.LEFT);
                if (otherOne != null) {
                    bool valid = IsGridAdjacentDiagonal(otherOne) && otherOne.IsMoveAble() && !CheckBlockerBetweenGrid(otherOne) && otherOne.ValidDiagonal;
                    if (valid && !otherOne.isNumb) {
                        valLeft = true;
                        return;
                    }
                }
            }

            if (other != null) {
                otherOne = other.GetNeighbourGridFromArray(NeighbourDirection.RIGHT);
                if (otherOne != null) {
                    bool valid = IsGridAdjacentDiagonal(otherOne) && otherOne.IsMoveAble() && !CheckBlockerBetweenGrid(otherOne) && otherOne.ValidDiagonal;
                    if (valid && !otherOne.isNumb) {
                        valRight = true;
                        return;
                    }
                }
            }

            //set numb
            if (!valTop && !valLeft && !valRight) {
                SetNumb(true);
            }
        }
    }

    /// <summary>
    /// Tests an L-shaped route with two linecasts against the blocker mask. One leg runs across
    /// from this cell to (other.x, this.y), the other from that corner to the other cell. A hit on
    /// either leg counts as blocked, so a blocker on the corner route stops a diagonal pull.
    /// </summary>
    public bool CheckBlockerBetweenGrid(GridTile other) {
        Vector3 topPosition = transform.position;
        Vector3 otherPosition = other.transform.position;
        topPosition.x = otherPosition.x;

        RaycastHit2D hit = Physics2D.Linecast(topPosition, otherPosition, (int)_matchThreeSetting.blockerMask);

        Vector3 xPosition = transform.position;
        Vector3 otherXPosition = other.transform.position;
        otherXPosition.y = xPosition.y;
        RaycastHit2D hitTwo = Physics2D.Linecast(xPosition, otherXPosition, (int)_matchThreeSetting.blockerMask);


        if (hit || hitTwo) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fails when a blocker lies between the cells or the source is lock-pulled. A source holding
    /// only a reserved tile hands it over only if includeTargetTile is set and the tile is moveable
    /// and not pull-locked. If nothing applies it returns true without moving anything, which
    /// callers treat as handled, so the cell does not go numb.
    /// </summary>
    public bool RequestTileFromOtherGrid(GridTile other, bool includeTargetTile = false, bool setTileLockPull = false, Action onSuccessPulled = null) {
        if (CheckBlockerBetweenGrid(other)) {
            return false;
        }

        if (other.lockPull) {
            return false;
        }

        bool hasTile = other.HasTile();
        bool hasTargetTile = other.HasTargetTile();

        if (hasTile) {
            onSuccessPulled.SafeInvokeCallback();
            return other.RequestedBy(this, setTileLockPull);
        } else if (hasTargetTile) {
            if (includeTargetTile && !other.targetTile.pullLocked && other.targetTile.IsMoveable()) {
                onSuccessPulled.SafeInvokeCallback();
                return other.RequestedBy(this, other.targetTile, setTileLockPull);
            }
        }
        return true;
    }

    protected virtual bool RequestedBy(GridTile other, bool setTileLockPull = false) {
        // Hands this cell's own tile to the requester.
        return RequestedBy(other, tile, setTileLockPull);
    }

    protected virtual bool RequestedBy(GridTile other, Tile tile, bool setTileLockPull = false) {
        // pullLocked is rewritten on every handover, so a straight pull unlocks the tile again.
        tile.pullLocked = setTileLockPull;
        // The requester takes the tile before this cell clears its slot. If the handed tile was
        // only this cell's reserved target, SetTile(null) just drops the reservation, because tile
        // is already null and the pool count stays the same.
        other.SetTile(tile);
        SetTile(null);
        return true;
    }

    /// <summary>
    /// Add new tile to fill the tile request
    /// We should use AssignTile to actually add tile to tile. This would invoke virtual method that can be overidden by derived classes.
    /// </summary>
    /// <param name="other">Tile data that is given by other tile</param>
    public void SetTile(Tile other) {

        // targetTile is updated on every call, including null.
        if (other == null) {
            targetTile = other;
        } else {
            targetTile = other;
        }

        // For a new tile, only its parent and grid are set here and this.tile is left unchanged.
        // Clearing goes through AssignTile(null), which lowers the pool count if a tile was held.
        if (tile != other) {
            if (other != null) {
                other.transform.SetParent(transform);
                other.SetGrid(this);
            } else {

                AssignTile(null);
            }
        }
    }

    /// <summary>
    /// Virtual method that is invoked whenever tile request is excuted.
    /// </summary>
    /// <param name="tile">Tile that is given from other grid.</param>
    public virtual void AssignTile(Tile tile) {
        // The pool's filled-cell count moves only on a real change: null to a tile adds 1, a tile
        // to null subtracts 1, and swapping one tile for another changes nothing.
        if (this.tile != tile) {
            if (tile != null) {
                _boardPool.AddOnTiled(1);
            } else {
                _boardPool.AddOnTiled(-1);
            }
        }

        this.tile = tile;

        // The tile is made selectable only if the grid, its top decoration and the tile all allow
        // interaction.
        if (tile != null) {
            TileSelectable tileSelectable = tile.GetComponent<TileSelectable>();
            tileSelectable.SetIsSelectable(IsInteractable());
        }
    }
    #endregion
    #endregion

    #region TRANSPORT
    /// <summary>
    /// Moves this cell's content to targetGrid after saving targetGrid's own tile and decorations
    /// in its old fields and marking it IsMoved. If this cell was already overwritten in the same
    /// pass, its saved content is forwarded instead, so A→B then B→C gives C what B originally
    /// held. For non-adjacent targets, decorations snap and the tile warps.
    /// </summary>
    public void MoveTileAndGridDecoratorsTo(GridTile targetGrid) {
        bool isTeleport = !IsGridAdjacent(targetGrid);
        targetGrid.oldTile = targetGrid.tile;
        targetGrid.oldGridDecorators = targetGrid.gridDecorationList;

        if (!IsMoved) {
            targetGrid.SetGridDecorations(gridDecorationList, !isTeleport);
            if (isTeleport) {
                if (tile != null) {
                    tile.forceMove = true;
                }
                // Clearing the target's tile first lowers the pool count and makes SetTile's tile
                // != other check pass, so the incoming tile is always reparented.
                targetGrid.AssignTile(null);
                targetGrid.SetTile(tile);
                if (tile != null) {
                    tile.WarpToGrid(targetGrid);
                }
            } else {
                if (tile != null) {
                    tile.forceMove = true;
                }
                targetGrid.AssignTile(null);
                targetGrid.SetTile(tile);
            }
        } else {
            targetGrid.SetGridDecorations(oldGridDecorators, !isTeleport);
            if (isTeleport) {
                if (oldTile != null) {
                    oldTile.forceMove = true;
                }
                targetGrid.AssignTile(null);
                targetGrid.SetTile(oldTile);
                if (oldTile != null) {
                    oldTile.WarpToGrid(targetGrid);
                }
            } else {
                if (oldTile != null) {
                    oldTile.forceMove = true;
                }
                targetGrid.AssignTile(null);
                targetGrid.SetTile(oldTile);
            }
        }

        targetGrid.IsMoved = true;
    }

    /// <summary>
    /// Moves the tile to g by warping it and marks it as no longer on a tile; decorations stay
    /// behind, and an empty cell does nothing.
    /// </summary>
    public void TeleportContentTo(GridTile g) {
        if (tile != null) {
            tile.SetGrid(g);
            g.SetTile(tile);
            tile.WarpToGrid(g);
            tile.SetIsOnTile(false);
            SetTile(null);
        }
    }
    #endregion

    #region NEIGHBOUR_FUNC
    /// <summary>
    /// Walks from this cell step by step, collecting cells; up lowers the row. The cell itself is
    /// never collected. A skipped none cell ends the walk, because the next cell is two steps from
    /// the last collected one. For example, limit 2 leftward from column 3 collects columns 2 and
    /// 1, then stops when the step to column 0 makes the count 3.
    /// </summary>
    List<GridTile> GetTargetNeighbour(Vector2 direction, bool includeNone = false, bool includeTeleporter = false, int limit = -1) {
        List<GridTile> results = new List<GridTile>();
        GridTile prevGrid = this;
        GridTile currentGrid = this;

        int targetColumn = column;
        int targetRow = row;

        int targetColumnLimit = _matchThreeSetting.Column;
        int targetRowLimit = _matchThreeSetting.Row;

        int currCount = 0;
        while (targetColumn >= 0 && targetColumn < targetColumnLimit && targetRow >= 0 && targetRow < targetRowLimit) {
            currentGrid = grids[targetColumn][targetRow];

            bool valid = currentGrid != this;
            if (!includeNone) {
                valid &= !currentGrid.IsNone();
            }
            if (valid) {
                bool adjacent = currentGrid.IsGridAdjacent(prevGrid, includeTeleporter);
                if (adjacent) {
                    results.Add(currentGrid);
                    prevGrid = currentGrid;
                } else {
                    break;
                }
            }

            // With teleporters, a spawner walking up jumps to its linked top grid and a receiver
            // walking down jumps to its linked bottom grid. The jump adds to currCount but skips
            // the limit check for that step.
            if (includeTeleporter) {
                if (currentGrid.IsSpawner && direction.y > 0) {
                    if (currentGrid.tileSpawner.TopGrid != null) {
                        currCount++;
                        targetColumn = currentGrid.tileSpawner.TopGrid.column;
                        targetRow = currentGrid.tileSpawner.TopGrid.row;
                        continue;
                    }
                } else if (currentGrid.IsReceiver && direction.y < 0) {
                    if (currentGrid.tileReceiver.BottomGrid != null) {
                        currCount++;
                        targetColumn = currentGrid.tileReceiver.BottomGrid.column;
                        targetRow = currentGrid.tileReceiver.BottomGrid.row;
                        continue;
                    }
                }
            }

            targetColumn += (int)direction.x;
            targetRow -= (int)direction.y;

            if (limit > 0) {
                currCount++;
                if (currCount > limit) {
                    break;
                }
            }
        }
        return results;
    }

    public List<GridTile> GetAllNeighbourGrid(NeighbourDirection direction, bool includeNone = false, bool includeTeleporter = false, int limit = -1) {
        List<GridTile> results = new List<GridTile>();

        switch (direction) {
            case NeighbourDirection.TOP:
                results = GetTargetNeighbour(Vector2.up, includeNone, includeTeleporter, limit);
                break;
            case NeighbourDirection.BOTTOM:
                results = GetTargetNeighbour(Vector2.down, includeNone, includeTeleporter, limit);
                break;
            case NeighbourDirection.LEFT:
                results = GetTargetNeighbour(Vector2.left, includeNone, includeTeleporter, limit);
                break;
            case NeighbourDirection.RIGHT:
                results = GetTargetNeighbour(Vector2.right, includeNone, includeTeleporter, limit);
                break;
        }
        return results;
    }

    /// <summary>
    /// With the default limit of 1, only the next cell is inspected, so a none neighbour or the
    /// board edge gives null rather than a farther cell.
    /// </summary>
    public GridTile GetNeighbourGrid(NeighbourDirection direction, bool includeNone = false, bool includeTeleporter = false, int limit = 1) {
        List<GridTile> results = GetAllNeighbourGrid(direction, includeNone, includeTeleporter, limit);
        if (results.Count > 0) {
            return results[0];
        }
        return null;
    }

    /// <summary>
    /// Direct array lookup with no filtering: none cells are returned and teleporter links are
    /// ignored. TOP means row - 1, and null is returned only at the board edge.
    /// </summary>
    public GridTile GetNeighbourGridFromArray(NeighbourDirection direction) {
        switch (direction) {
            case NeighbourDirection.TOP:
                if(row > 0) {
                    return grids[column][row - 1];
                }
                break;
            case NeighbourDirection.BOTTOM:
                if (row < _matchThreeSetting.Row - 1) {
                    return grids[column][row + 1];
                }
                break;
            case NeighbourDirection.LEFT:
                if (column > 0) {
                    return grids[column - 1][row];
                }
                break;
            case NeighbourDirection.RIGHT:
                if (column < _matchThreeSetting.Column - 1) {
                    return grids[column + 1][row];
                }
                break;
        }
        return null;
    }

    #endregion

    /// <summary>
    /// True if the grid data itself is a goal target, or if any decoration on the cell matches a
    /// decoration goal.
    /// </summary>
    public bool IsInGoal(List<GoalProgress> progress) {
        int count = progress.Count;
        for (int i = 0; i < count; i++) {
            if (progress[i].goal.dataTarget.Equals(gridData)) {
                return true;
            } else if (progress[i].goal.dataTarget is GridDecorationData) {
                int deco = gridDecorationList.Count;
                if(deco > 0) {
                    for (int j = 0; j < deco; j++) {
                        if (gridDecorationList[j].gridDecorationData != null && gridDecorationList[j].gridDecorationData.IsSameGridDecoration((GridDecorationData)progress[i].goal.dataTarget)){
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public GridTile GetImportantTargetGrid(List<GridTile> excludedGrids) {
        return this;
    }
}
