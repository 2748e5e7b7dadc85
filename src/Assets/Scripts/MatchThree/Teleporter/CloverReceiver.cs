/*
 * Sits on a board cell and absorbs any clover tile found there, pulling the tile into
 * receiverTransform while shrinking it, then despawning it. It checks every physics step while the
 * game state is ON_ANIMATION, and again at end of turn. isAbsorbing allows one absorption at a
 * time and doubles as the inverse of finishSpecial. If the cell is movable at setup, the object
 * registers itself as that cell's receiver.
 */
using UnityEngine;
using System.Collections;
using Fentaza.Dreamscapes;
using Zenject;

public class CloverReceiver : EntityBehaviour, ISpecialEndTurn, ITileReceiver {
	[Inject] private GameController _gameController;
	[Inject] private MatchThreeBoard _board;
	[Inject] private BoardPool _boardPool;
	private GridTile grid;
	private bool isAbsorbing = false;
	public Transform receiverTransform;
	public SpriteRenderer spriteRenderer;
	public TileData cloverTileData;
	public float absorbCloverAnimationTime = 0.2f;
	
	void FixedUpdate() {
		if (_gameController.currentGameState == GameState.ON_ANIMATION) {
			TryToPullClover();
		}
	}
	
	public override void SetEntityData(EntityBehaviourData en) {
		base.SetEntityData(en);
		grid = _board[en.col][en.row];
		if (grid != null && grid.IsMoveAble(false, true)) {
			_boardPool.SetReceiverOnGrid(grid, this);
		}
		spriteRenderer.sprite = en.Sprite;
	}
	
	private void TryToPullClover() {
		if (grid != null && grid.HasTile() && grid.tile.tileData.Equals(cloverTileData) && !isAbsorbing) {
			Tile originTile = grid.tile;
			isAbsorbing = true;
			StartCoroutine(AbsorbClover(originTile));
		}
	}
	
	IEnumerator AbsorbClover(Tile cloverTile) {
		float currentTimer = 0f;
		// The clover is detached from the cell before animating. expectedTileCount is raised for
		// the length of the animation and lowered again after the despawn.
		grid.SetTile(null);
		cloverTile.SetGrid(null);
		_boardPool.expectedTileCount++;
		Vector3 originPosition = cloverTile.transform.position;
		Vector3 originScale = cloverTile.transform.localScale;
		while (currentTimer < 1) {
			currentTimer += Time.deltaTime / absorbCloverAnimationTime;
			cloverTile.transform.position = Vector3.Slerp(originPosition, receiverTransform.position, currentTimer);
			cloverTile.transform.localScale = Vector3.Slerp(originScale, Vector3.zero, currentTimer);
			yield return null;
		}
		// After the loop the position is set once more at t = 1, because the last frame's timer
		// may differ from exactly 1.
		cloverTile.transform.position = Vector3.Slerp(originPosition, receiverTransform.position, 1);
		cloverTile.ForceDespawnImmortal(false);
		isAbsorbing = false;
		_boardPool.expectedTileCount--;
	}
	
	public void OnSpecialEndTurn() {
		TryToPullClover();
	}
	
	public bool finishSpecial {
		get {
			return !isAbsorbing;
		}
		set {
			isAbsorbing = !value;
		}
	}
	public int endTurnOrder {
		get {
			return SpecialEndTurnSortOrder.END_TURN_ORDER_CLOVER_RECEIVER;
		}
	}
	public GridTile BottomGrid {
		get {
			return null;
		}
	}
	
	/// <summary>
	/// Diagonal pulls are refused while a clover sits on the cell.
	/// </summary>
	public bool ValidPullDiaognal {
		get {
			if (grid != null && grid.HasTile() && grid.tile.tileData.Equals(cloverTileData)) {
				return false;
			}
			return true;
		}
	}
}
