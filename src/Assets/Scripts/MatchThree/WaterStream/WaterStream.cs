/*
 * At end of turn, moves the tile and grid decorations on its cell to the cell at
 * nextColumn/nextRow, then waits for a tile to arrive there. Afterward, the target cell is made
 * numb if it cannot move, and the arrived tile's forceMove is cleared. finishSpecial is false from
 * the start of OnSpecialEndTurn until the wait ends. When the game returns to the idle state, the
 * source cell's IsMoved flag is reset.
 */
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class WaterStream : EntityBehaviour, ISpecialEndTurn {
	[Inject] private GameStateSignal _gameStateAfterSignal;
	[Inject] private MatchThreeBoard _board;
	[Inject] private BoardPool _boardPool;
	protected GridTile grid;
	protected bool finishAnimating = false;
	public WaterStreamEntityData WaterStreamEntityData {
		get {
			if (entityBehaviourData != null) {
				return (WaterStreamEntityData) entityBehaviourData;
			}
			return null;
		}
	}
	
	void Start() {
		_gameStateAfterSignal.Listen(OnGameStateChanged);
	}
	void OnDestroy() {
		_gameStateAfterSignal.Unlisten(OnGameStateChanged);
	}
	
	public override void SetEntityData(EntityBehaviourData en) {
		base.SetEntityData(en);
		grid = _board[en.col][en.row];
	}
	
	private void OnGameStateChanged(GameState newGameState) {
		if (newGameState == GameState.ON_IDLE) {
			grid.IsMoved = false;
		}
	}
	
	public void OnSpecialEndTurn() {
		finishSpecial = false;
		GridTile targetGrid = _board[WaterStreamEntityData.nextColumn][WaterStreamEntityData.nextRow];
		// The check is taken before the move, because afterward the source cell may be empty.
		bool willHaveTile = grid.HasTile();
		if (WaterStreamEntityData != null) {
			grid.MoveTileAndGridDecoratorsTo(targetGrid);
		}
		StartCoroutine(WaitForTileArrive(targetGrid, willHaveTile));
	}
	
	IEnumerator WaitForTileArrive(GridTile targetGrid, bool willHaveTile) {
		if (targetGrid != null) {
			if (willHaveTile) {
				// The wait runs only if the source had a tile, and it stops early if the target
				// cell can no longer move, so the coroutine always ends.
				while (!targetGrid.HasTile()) {
					if (targetGrid.IsMoveAble(true, true)) {
						yield return null;
					}
					else {
						break;
					}
				}
			}
			bool numb = (!targetGrid.IsMoveAble(true, true));
			targetGrid.SetNumb(numb, false);
		}
		if (targetGrid != null && targetGrid.HasTile()) {
			targetGrid.tile.forceMove = false;
		}
		finishSpecial = true;
	}

	public bool finishSpecial {
		get {
			return finishAnimating;
		}
		set {
			finishAnimating = value;
		}
	}
	public int endTurnOrder {
		get {
			return SpecialEndTurnSortOrder.END_TURN_ORDER_WATER_STREAM;
		}
	}
}
