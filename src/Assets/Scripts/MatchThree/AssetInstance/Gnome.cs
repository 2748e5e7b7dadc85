/*
 * A goal object that covers a width-by-height block of board cells and is freed once every tracked
 * cell has lost its destroyable grid decoration. SetEntityData places and scales the sprite over
 * the block and collects the cells that still carry such a decoration. Each grid-despawned signal
 * removes a cell whose decoration is gone. When none remain, the gnome respawns as a pooled goal
 * object, fires its despawned signal and destroys itself. As an important-grid target it offers
 * one of its remaining cells at random.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;
using Zenject;
using System;

public class Gnome : EntityBehaviour, IImportantGrid {
	[Inject] private MatchThreeSetting _matchThreeSetting;
	[Inject] private GridSignal _gridDespawnedSignal;
	[Inject] private GoalObjectSignal _gnomeDespawnedSignal;
	[Inject] private MatchThreeSignal.MatchThreeObjectDespawnedSignal matchThreeObjectDespawnedSignal;
	[Inject] private MatchThreeBoard _board;
	[Inject] private BoardPool _boardPool;
	[Inject] private GoalObjectPool _goalObjectPool;
	private List<GridTile> grids;
	private SpriteRenderer _spriteRenderer;
	
	void Awake() {
		grids = new List<GridTile>();
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}
	void Start() {
		_gridDespawnedSignal.Listen(RemoveGrid);
	}
	void OnDestroy() {
		_boardPool.RemoveSpecialTile(this);
	}
	
	public int GetGridCount() {
		return entityBehaviourData.width * entityBehaviourData.height;
	}
	
	public override void SetEntityData(EntityBehaviourData en) {
		base.SetEntityData(en);
		RefreshPosition();
		_spriteRenderer.sprite = en.Sprite;
		for (int i = en.col; i < en.col + en.width; i++) {
			for (int j = en.row; j < en.row + en.height; j++) {
				AddGrid(_board[i][j]);
			}
		}
	}
	private void RefreshPosition() {
		// This centres the sprite on the block. With col 2 and width 3, x = 2 + (3 - 1) / 2 = 3,
		// the middle cell. With width 2, x = 2.5, between two cells.
		transform.position = _matchThreeSetting.GetFloatTilePosition(entityBehaviourData.col + (entityBehaviourData.width - 1) / 2f, entityBehaviourData.row + (entityBehaviourData.height - 1) / 2f);
		Vector2 scale = Vector2.one;
		scale.x = entityBehaviourData.width;
		scale.y = entityBehaviourData.height;
		transform.localScale = scale;
	}
	
	public void AddGrid(GridTile grid) {
		if (grids == null) {
			grids = new List<GridTile>();
		}
		if (grid != null && grid.HasDestroyableGridDecoration()) {
			grids.Add(grid);
		}
	}
	
	public void RemoveGrid(GridTile grid) {
		// A cell is dropped only once its decoration is gone and it is still tracked, so repeated
		// signals for the same cell are harmless.
		if (grid != null && !grid.HasDestroyableGridDecoration() && grids.Contains(grid)) {
			grids.Remove(grid);
			if (grids.Count == 0) {
				_gridDespawnedSignal.Unlisten(RemoveGrid);
				_goalObjectPool.Respawn(transform, entityBehaviourData.entityData, entityBehaviourData.Sprite);
				_gnomeDespawnedSignal.Fire(entityBehaviourData.entityData);
				Destroy(gameObject);
			}
		}
	}
	
	public bool IsInGoal(List<GoalProgress> progress) {
		for (int i = 0, len = progress.Count; i < len; i++) {
			if (progress[i].goal.dataTarget.Equals(entityBehaviourData.entityData)) {
				return true;
			}
		}
		return false;
	}
	
	public GridTile GetImportantTargetGrid(List<GridTile> excludedGrids) {
		if (grids.Count > 0) {
			// Random.Range with int arguments excludes the upper bound, so any index from 0 to
			// Count - 1 can be picked. excludedGrids is not consulted.
			return grids[UnityEngine.Random.Range(0, grids.Count)];
		}
		return null;
	}
}
