/*
 * At the end of a turn, replaces the matchable tile on this entity's board cell with random
 * matchable tile data, after a short delay, and spawns a pooled particle effect. SetEntityData
 * must run first so that grid is known. OnSpecialEndTurn clears finishSpecial, and the coroutine
 * sets it back once it is done, whether or not a tile changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Zenject;

public class ColorSwitcher : EntityBehaviour, ISpecialEndTurn {
	[Inject] private MatchThreeBoard _board;
	[Inject] private LevelData levelData;
	[Inject(Id = "DynamicPoolExplosion")] protected DynamicPoolManager _dynamicPoolManager;
	protected GridTile grid;
	public SpriteRenderer spriteRenderer;
	public GameObject changeColorParticlePrefab;
	protected bool finishAnimating = false;
	
	public override void SetEntityData(EntityBehaviourData en) {
		base.SetEntityData(en);
		grid = _board[en.col][en.row];
		spriteRenderer.sprite = en.Sprite;
	}
	
	public void OnSpecialEndTurn() {
		finishSpecial = false;
		StartCoroutine(ChangeTileToRandomColor());
	}
	
	IEnumerator ChangeTileToRandomColor() {
		if (grid != null && grid.HasTile() && grid.tile.tileData.matchable) {
			yield return new WaitForSeconds(0.2f);
			// The current tile data is passed in the list argument. A null result leaves the tile
			// as it is.
			TileData chosenColor = levelData.GetRandomMatchableTileData(false, new List<TileData>() { grid.tile.tileData }, false, false);
			if (chosenColor != null) {
				grid.tile.SetTileData(chosenColor, false);
				OnChangeColor();
			}
		}
		// This is reached on every path, including an empty cell or a non-matchable tile, so
		// finishSpecial always ends up true again.
		finishSpecial = true;
		yield return null;
	}
	
	private void OnChangeColor() {
		if (changeColorParticlePrefab != null) {
			_dynamicPoolManager.SpawnObject(changeColorParticlePrefab, transform.position);
		}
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
			return SpecialEndTurnSortOrder.END_TURN_ORDER_COLOR_SWITCHER;
		}
	}
}
