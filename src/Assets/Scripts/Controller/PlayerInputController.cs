/*
 * Turns the first touch on screen into tile selections and moves on the match-three board, using
 * one of two mechanics chosen in the settings. Each frame the finger is down, Tick raycasts the
 * touched tile and routes it to the flip or swap picking logic; on release it routes to the
 * matching interact step. Flip builds a chain of adjacent tiles that flip together, while swap
 * pairs two adjacent tiles and exchanges them. Both then run a coroutine that blocks input, waits
 * for animations, checks for a solution, and then either fires the player-move signal or reverts.
 * A booster mode narrows selection to one tile, which is handed to the booster controller.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Audio;
using Fentaza.Dreamscapes.MatchThreeSignal;

public class PlayerInputController : ITickable, IInitializable {

    [Inject] 
    LevelData _levelData;
    [Inject]
    MatchThreeSetting _matchThreeSetting;
    [Inject]
    CoroutineManager _coroutineManager;
    [Inject]
    GameController _gameController;
    [Inject]
    PlayerMoveSignal _playerMoveSignal;
    [Inject]
    PlayerPickSignal _playerPickSignal;
    [Inject]
    InGameBoosterController _inGameBoosterController;
    [Inject]
    SolutionTracker _solutionTracker;
    [Inject]
    GameStateSignal _gameStateAftereSignal;
    [Inject(Id = "MainCamera")]
    Camera _mainCamera;
    [Inject]
    BoardPool _boardPool;
    [Inject]
    SolutionCheckerSystem _solutionCheckerSystem;
    [Inject]
    protected MatchThreeRunningSystem _matchThreeRunningSystem;
    [Inject]
    PlayerFirstMoveSignal playerFirstMoveSignal;
    [Inject]
    public TilePickedSignal tilePickedSignal;
    [Inject]
    BombDespawnedSignal bombDespawnedSignal;
    [Inject]
    BookKeepingMatchThreeData bookKeepingMatchThreeData;
    /// <summary>
    /// _canInput gates all of Tick. It is cleared while a move or booster resolves and set again by
    /// the coroutines, by SmashTile or by a return to ON_PLAYER_CHOOSE.
    /// </summary>
    private bool _canInput = true;
    /// <summary>
    /// _cancelPick stops further picking for the rest of the current touch; it resets on the next
    /// touch's first frame and on release.
    /// </summary>
    private bool _cancelPick;
    /// <summary>
    /// These bound the flip chain length; they start from the settings and are forced to 1 in
    /// booster mode.
    /// </summary>
    private int _minFlip;
    private int _maxFlip;
    /// <summary>
    /// Per-frame touch flags, rebuilt at the start of every enabled Tick from the first touch's
    /// phase.
    /// </summary>
    private bool _onFirstTap, _onTap, _onRelease;

    /// <summary>
    /// After a failed flip, the flip coroutine waits until this reaches the chain length and then
    /// resets it to zero; this class only reads and resets it.
    /// </summary>
    [HideInInspector]
    public int flipBackTile;

    /// <summary>
    /// The flip coroutine resets this to zero and waits for it to reach the number of tiles that
    /// started flipping; this class never increments it.
    /// </summary>
    public int currentAnimatedTile;

    /// <summary>
    /// In flip mode this holds the ordered chain of picked tiles; in swap mode it holds the single
    /// tile kept selected between touches.
    /// </summary>
    public List<Tile> currentPickedTiles { get; private set; }

    /// <summary>
    /// Used in swap mode only, for the tile touched during the current gesture; entries are added
    /// only when it is empty, so it holds at most one.
    /// </summary>
    public List<Tile> onPickedTiles { get; private set; }

    public void Initialize() {
        currentPickedTiles = new List<Tile>();
        onPickedTiles = new List<Tile>();
        _minFlip = _matchThreeSetting.minFlip;
        _maxFlip = _matchThreeSetting.maxFlip;
        // Listening to the after-signal lets input reopen once the game returns to
        // ON_PLAYER_CHOOSE.
        _gameStateAftereSignal.Listen(OnGameStateChange);
    }

    public void Tick() {
        if (_canInput) {
            _onFirstTap = false;
            _onTap = false;
            _onRelease = false;
            // Only the first touch is read; Canceled and any other phase leave all three flags
            // false.
            if(Input.touchCount > 0) {
                switch (Input.touches[0].phase) {
                    case TouchPhase.Began: 
                        _onFirstTap = true;
                        _onTap = true;
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary: 
                        _onTap = true; 
                        break;
                    case TouchPhase.Ended:
                        _onRelease = true;
                        break;
                }
            }
            if (_onFirstTap) {
                _cancelPick = false;
            }
            // Picking runs every frame the finger is down, so dragging picks each tile the ray
            // hits; a zero direction tests only the point under the finger against the tile layer.
            if (_onTap && !_cancelPick) {
                Vector2 mousePos = Input.touches[0].position;
                RaycastHit2D hit = Physics2D.Raycast(_mainCamera.ScreenToWorldPoint(mousePos), Vector2.zero, Mathf.Infinity, _matchThreeSetting.tileLayerMask);
                if (hit) {
                    Tile tile = hit.transform.GetComponent<Tile>();
                    PickTile(tile);
                }
            }
            else if(_onRelease) {
                InteractTiles();
                _cancelPick = false;
            }
        }
    }

    void OnGameStateChange(GameState newGameState) {
        // Returning from ON_PAUSE does not reopen input; only a transition into ON_PLAYER_CHOOSE
        // from another state does.
        if (newGameState == GameState.ON_PLAYER_CHOOSE && _gameController.prevGameState != GameState.ON_PAUSE) {
            _canInput = true;
        }
    }

    private void PlayerPick(Tile tile) {
        _playerPickSignal.Fire(tile);
    }

    /// <summary>
    /// Entering booster mode limits the flip chain to one tile and switches both mechanics into
    /// their booster branches; leaving it restores the configured bounds.
    /// </summary>
    public void SetOnInGameBooster(bool hammer) {
        bookKeepingMatchThreeData.onInGameBooster = hammer;
        if (bookKeepingMatchThreeData.onInGameBooster) {
            _minFlip = 1;
            _maxFlip = 1;
            Debug.Log("HAMMER TIME");
        } else {
            _minFlip = _matchThreeSetting.minFlip;
            _maxFlip = _matchThreeSetting.maxFlip;
            Debug.Log("HALT!!!");
        }
    }

    public void PickTile(Tile tile) {
        // Picks are accepted only while the player is choosing and the ray hit an object carrying
        // a Tile component.
        if (_gameController.currentGameState == GameState.ON_PLAYER_CHOOSE && tile != null) {
            if (_matchThreeSetting.mechanicType == MechanicType.FLIP) {
                PickFlipTile(tile);
            } else if(_matchThreeSetting.mechanicType == MechanicType.SWAP) {
                PickSwapTile(tile);
            }
        }
    }

    // FLIP

    private void PickFlipTile(Tile tile) {
        // A new tile joins the chain only if there is room below _maxFlip, it is adjacent to the
        // last tile picked, and tile.OnPick accepts it. For example, with _maxFlip 4 and chain
        // A,B,C, an unpicked D next to C is added; a tile next only to A is ignored, and once D is
        // in, nothing more is added.
        if (!currentPickedTiles.Contains(tile)) {
            if (currentPickedTiles.Count >= _maxFlip) {
                return;
            }
            if (currentPickedTiles.Count > 0 && !currentPickedTiles[currentPickedTiles.Count - 1].IsAdjacentWith(tile)) {
                return;
            }
			if(tile.OnPick(null)) {
                tilePickedSignal.Fire(tile, true);
                currentPickedTiles.Add(tile);
                this.PlayerPick(tile);
            }
        } else if(tile == currentPickedTiles[0] && currentPickedTiles.Count > 3) {
            _cancelPick = true;
            CancelSelect();
        } else {
            // Touching an earlier tile unselects every tile after it. With chain A,B,C,D, touching
            // B drops D and then C, leaving A,B; with a chain of three or fewer, touching the
            // first tile trims the chain back to that tile alone.
            int tileIndex = currentPickedTiles.IndexOf(tile);
            for(int i = currentPickedTiles.Count - 1; i > tileIndex; i--) {
                tilePickedSignal.Fire(currentPickedTiles[i], false);
                currentPickedTiles[i].OnCancelPick();
                currentPickedTiles.RemoveAt(i);
            }
        }
    }

    // SWAP

    private void PickSwapTile(Tile tile) {
        // In normal mode a touched tile starts a pair, or, if it is adjacent to the tile already
        // touched in this gesture, completes it and swaps at once; booster mode below instead
        // targets one destroyable or decorated tile.
        if (!bookKeepingMatchThreeData.onInGameBooster) {
            if (!onPickedTiles.Contains(tile) && !currentPickedTiles.Contains(tile)) {
                // OnPick receives the tile selected earlier (the kept tile first, else the one
                // touched in this gesture), and its result decides whether the pick goes ahead.
                Tile prevPick = null;
                if (currentPickedTiles.Count > 0) {
                    prevPick = currentPickedTiles[0];
                } else if (onPickedTiles.Count > 0) {
                    prevPick = onPickedTiles[0];
                }
                if (tile.OnPick(prevPick)) {
                    tilePickedSignal.Fire(tile, true);
                    // Dragging to a non-adjacent tile moves the touch onto the new tile, while
                    // dragging to an adjacent tile swaps the pair without waiting for release.
                    if (onPickedTiles.Count == 1) {
                        if (!onPickedTiles[0].IsAdjacentWith(tile)) {
                            tilePickedSignal.Fire(onPickedTiles[0], false);
                            onPickedTiles[0].OnCancelPick();
                            onPickedTiles[0] = tile;
                        } else {
                            InteractSwapTile(tile);
                        }
                    } else if (onPickedTiles.Count == 0) {
                        onPickedTiles.Add(tile);
                        PlayerPick(tile);
                    }
                }
            }
        } else {
            // In booster mode both lists end up holding the same single target, replacing any
            // earlier one, so release hands that tile to the booster controller.
            if (!onPickedTiles.Contains(tile)) {
                bool tileCanPick = tile.tileData.destroyAble || tile.HasDecoration();
                if (tileCanPick && tile.OnPick(null)) {
                    tilePickedSignal.Fire(tile, true);
                    if (onPickedTiles.Count > 0) {
                        tilePickedSignal.Fire(onPickedTiles[0], false);
                        onPickedTiles[0].OnCancelPick();
                        onPickedTiles[0] = tile;
                    } else {
                        onPickedTiles.Add(tile);
                    }
                    this.PlayerPick(tile);
                    if (currentPickedTiles.Count == 0) {
                        currentPickedTiles.Add(tile);
                    } else {
                        tilePickedSignal.Fire(currentPickedTiles[0], false);
                        currentPickedTiles[0].OnCancelPick();
                        currentPickedTiles[0] = onPickedTiles[0];
                    }
                    // The first accepted booster target counts as the player's first move, and its
                    // signal fires only once.
                    if (!bookKeepingMatchThreeData.playerAlreadyMove) {
                        bookKeepingMatchThreeData.playerAlreadyMove = true;
                        playerFirstMoveSignal.Fire();
                    }
                }
            }
        }
    }

    public void InteractTiles() {
        if (_matchThreeSetting.mechanicType == MechanicType.FLIP) {
            InteractFlipTile();
        } else if(_matchThreeSetting.mechanicType == MechanicType.SWAP) {
            InteractSwapTile(null);
        }
    }

    private void InteractFlipTile() {
        int pickTileCount = currentPickedTiles.Count;
        int expectedAnimatedTile = 0;

        //check if this selection is enough to generate a valueable explosion or not
        bool hasExplosive = false;
        // A chain shorter than _minFlip still goes ahead if it holds an explosive tile. For
        // example, with _minFlip 3, two plain tiles are cancelled, but a plain tile plus an
        // explosive proceeds.
        if (pickTileCount < _minFlip)  {
            for (int i = 0; i < pickTileCount; i++) {
                if (currentPickedTiles[i].IsExplosive)  {
                    hasExplosive = true;
                    break;
                }
            }
            if (!hasExplosive) {
                CancelSelect();
                return;
            }
        }

        // With mustFlipToMax set, only a chain of exactly _maxFlip tiles is played.
        if (_matchThreeSetting.mustFlipToMax && pickTileCount != _maxFlip) {
            CancelSelect();
            return;    
        }

        if (pickTileCount > 0) {
            // Every picked tile is unhighlighted, but only flippable tiles start flipping and are
            // counted, so the coroutine waits for exactly that many animations.
            if (!bookKeepingMatchThreeData.onInGameBooster) {
                for (int i = 0; i < pickTileCount; i++) {
                    tilePickedSignal.Fire(currentPickedTiles[i], false);
                    currentPickedTiles[i].OnCancelPick();
                    if (currentPickedTiles[i].IsFlipAble()) {
                        expectedAnimatedTile++;
                        currentPickedTiles[i].Interact(true);
                    }
                }
                _coroutineManager.StartCoroutine(WaitForTileAnimation(expectedAnimatedTile));
            } else {
                // In booster mode, input locks and the first picked tile goes to the booster;
                // input reopens through SmashTile or the next return to ON_PLAYER_CHOOSE.
                _canInput = false;
                tilePickedSignal.Fire(currentPickedTiles[0], false);
                currentPickedTiles[0].OnCancelPick();
                _inGameBoosterController.UseActiveBooster(currentPickedTiles[0]);
            }
        }
    }

    private void InteractSwapTile(Tile other) {
        if (!bookKeepingMatchThreeData.onInGameBooster) {
            Tile tile1 = null;
            Tile tile2 = null;
            // With no tile passed, this is the release step, which decides from the kept tile and
            // the touched tile which pair, if any, to swap.
            if (other == null) {
                if (onPickedTiles.Count == 1) {
                    // A kept tile pairs with the touched tile if they are adjacent, and a
                    // different non-adjacent tile replaces the kept one. Touching the kept tile
                    // again either pairs an explosive tile with itself (the smash case in the swap
                    // coroutine) or just ends the touch.
                    if (currentPickedTiles.Count > 0) {
                        tile1 = currentPickedTiles[0];
                        if (onPickedTiles.Count > 0) {
                            if (onPickedTiles[0].IsAdjacentWith(tile1)) {
                                tile2 = onPickedTiles[0];
                            } else {
                                if (onPickedTiles[0] != currentPickedTiles[0]) {
                                    tilePickedSignal.Fire(currentPickedTiles[0], false);
                                    currentPickedTiles[0].OnCancelPick();
                                    currentPickedTiles[0] = onPickedTiles[0];
                                    return;
                                } else {
                                    if (onPickedTiles[0].IsExplosive) {
                                        tile2 = onPickedTiles[0];
                                    } else {
                                        onPickedTiles.Clear();
                                        return;
                                    }
                                }
                            }
                        }
                    } else {
                        // On a first tap with nothing kept, the touched tile becomes the kept
                        // selection; returning here skips the unhighlight loop below, so it stays
                        // picked.
                        currentPickedTiles.Add(onPickedTiles[0]);
                        onPickedTiles.Clear();
                        return;
                    }
                }
            } else {
                // A tile passed in comes from a drag in PickSwapTile and pairs with the tile
                // touched first in that gesture.
                tile1 = onPickedTiles[0];
                tile2 = other;
            }

            // Both tiles are unhighlighted before the swap coroutine starts, and the kept
            // selection is cleared so the next touch starts fresh.
            bool moveable = tile1 != null && tile2 != null && tile1.IsAdjacentWith(tile2);
            if (moveable) {
                tilePickedSignal.Fire(tile1, false);
                tilePickedSignal.Fire(tile2, false);
                tile1.OnCancelPick();
                tile2.OnCancelPick();
                SwapTilePair swap = new SwapTilePair(tile1, tile2);
                _coroutineManager.StartCoroutine(WaitForSwapAnimation(swap));
                CancelSelect();
            }
        } else {
            // On booster release, the single target goes to the booster and input locks, as in
            // flip mode.
            if (onPickedTiles.Count == 1) {
                _canInput = false;
                tilePickedSignal.Fire(currentPickedTiles[0], false);
                currentPickedTiles[0].OnCancelPick();
                _inGameBoosterController.UseActiveBooster(currentPickedTiles[0]);
            }
        }
        // Any touched tile still listed is unhighlighted and dropped, so a gesture ends with
        // onPickedTiles empty unless a branch above returned early.
        int tileCount = onPickedTiles.Count;
        for (int i = 0; i < tileCount; i++) {
            tilePickedSignal.Fire(onPickedTiles[i], false);
            onPickedTiles[i].OnCancelPick();
        }
        onPickedTiles.Clear();
    }

    /// <summary>
    /// Finishes a booster move: the move is recorded as a booster move, the move signal fires with
    /// false, the selection is cleared and input reopens; animateAfterSmash optionally starts the
    /// board's animation step.
    /// </summary>
    public void SmashTile(Tile tile, bool animateAfterSmash) {
        bookKeepingMatchThreeData.currentMoveUseBooster = true;
        _playerMoveSignal.Fire(false);
        CancelSelect();
        _canInput = true;
        if(animateAfterSmash) {
            _matchThreeRunningSystem.AnimateTime();
        }
    }

    /// <summary>
    /// Unhighlights and drops only the flip chain or the kept swap tile; the swap touch list is
    /// left alone.
    /// </summary>
    public void CancelSelect() {
        int pickTileCount = currentPickedTiles.Count;
        for (int i = 0; i < pickTileCount; i++) {
            tilePickedSignal.Fire(currentPickedTiles[i], false);
            currentPickedTiles[i].OnCancelPick();
        }
        currentPickedTiles.Clear();
    }

    private System.Collections.IEnumerator WaitForTileAnimation(int expectedAnimatedTile) {
        _canInput = false;
        bool hasExplosive = false;
        // The wait ends once currentAnimatedTile reaches the number of tiles that started
        // flipping; with zero flippable tiles it passes straight through.
        currentAnimatedTile = 0;
        while (currentAnimatedTile < expectedAnimatedTile) {
            yield return null;
        }

        List<Tile> selectedExplosiveTile = new List<Tile>();
        int pickTileCount = currentPickedTiles.Count;
        for (int i = 0; i < pickTileCount; i++)  {
            if (currentPickedTiles[i].IsExplosive) {
                hasExplosive = true;
                selectedExplosiveTile.Add(currentPickedTiles[i]);
            }
        }

        // Explosives are passed separately from the whole chain. The move stands if a solution is
        // found or any explosive was picked; otherwise every picked tile flips back.
        bool solution = _solutionCheckerSystem.CheckSolution(selectedExplosiveTile, currentPickedTiles, false);
        if (!solution && !hasExplosive) {
            for (int i = 0; i < pickTileCount; i++)  {
                currentPickedTiles[i].Interact(false);
            }
            // Input reopens only after all flip-back animations are counted; on success it stays
            // closed until the game returns to ON_PLAYER_CHOOSE.
            while (flipBackTile < pickTileCount) {
                yield return null;
            }
            flipBackTile = 0;
            _canInput = true;
        } else {
            _solutionTracker.StopTracking();
            bookKeepingMatchThreeData.currentMoveUseBooster = false;
            _playerMoveSignal.Fire(true);
        }
        // The chain is cleared on both paths without unhighlighting, since each tile was already
        // unhighlighted before it flipped.
        currentPickedTiles.Clear();
    }

    private System.Collections.IEnumerator WaitForSwapAnimation(SwapTilePair swap) {
        _canInput = false;
        // A swap counts as a non-booster move.
        bookKeepingMatchThreeData.currentMoveUseBooster = false;
        List<Tile> selectedExplosiveTile = new List<Tile>();
        List<Tile> tempPicked = new List<Tile>();
        
        // normal swap
        if(swap.tile1 != swap.tile2) {
            // The on-tile counter is lowered by two before the pieces move, and the loop below
            // holds until OnTiledTile equals expectedTileCount again.
            _boardPool.AddOnTiled(-2);
            AudioControlManager.Instance.sfxManager.PlaySwapSound();
            swap.SwapPosition();

            // Explosive tiles go to the explosive list and plain ones to the picked list, which
            // the solution checker receives separately.
            if (swap.tile1.IsExplosive) {
                selectedExplosiveTile.Add(swap.tile1);
            } else {
                tempPicked.Add(swap.tile1);
            }
            if (swap.tile2.IsExplosive) {
                selectedExplosiveTile.Add(swap.tile2);
            } else {
                tempPicked.Add(swap.tile2);
            }
        }
        else { // smash tiles
            if (swap.tile1.IsExplosive) {
                selectedExplosiveTile.Add(swap.tile1);
            } else {
                tempPicked.Add(swap.tile1);
            }            
        }

        while (_boardPool.expectedTileCount != _boardPool.OnTiledTile) {
            yield return null;
        }

        bool solution = _solutionCheckerSystem.CheckSolution(selectedExplosiveTile, tempPicked, false);
        // A failed swap is reversed with the reverse sound and the same counter wait; _cancelPick
        // keeps the still-held finger from picking again until it lifts.
        if (!solution) {
            _cancelPick = true;
            AudioControlManager.Instance.sfxManager.PlaySwapSound(true);
            swap.SwapPosition();
            _boardPool.AddOnTiled(-2);
            while (_boardPool.expectedTileCount != _boardPool.OnTiledTile) {
                yield return null;
            }
            _canInput = true;
        } else {
            if (!bookKeepingMatchThreeData.playerAlreadyMove) {
                bookKeepingMatchThreeData.playerAlreadyMove = true;
                playerFirstMoveSignal.Fire();
            }
            // Two explosives swapped together form a combo that is reported with its combined
            // type; both casts need tiles flagged IsExplosive to be ExplosiveTile instances.
            if(selectedExplosiveTile.Count == 2) {
                ExplosiveTile explosiveTile1 = (ExplosiveTile) selectedExplosiveTile[0];
                ExplosiveTile explosiveTile2 = (ExplosiveTile) selectedExplosiveTile[1];            
                AnalyticsConst.BombSource bombSource = AnalyticsConst.BombSource.MATCH_PIECE;
                bombDespawnedSignal.Fire(AnalyticsUtility.GetBombComboType(explosiveTile1, explosiveTile2), bombSource);
            }   
            // Tracking stops before the move signal fires, and input stays closed until the game
            // state returns to ON_PLAYER_CHOOSE.
            _solutionTracker.StopTracking();
            _playerMoveSignal.Fire(true);
        }
    }
}
