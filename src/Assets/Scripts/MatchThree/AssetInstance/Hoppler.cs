/*
 * A creature that sits on a layered-cake tile and can fly to another cake. When its cake tile
 * despawns, it turns that tile into a hoppler tile and retires. SetEntityData subscribes to the
 * tile despawn, HP change and decoration despawn signals, then attaches to the tile on its own
 * cell. OnDespawn fires the entity-despawned signal, returns the object to the tile pool and
 * unsubscribes, guarded by alive so that this happens once. HP loss on the cake plays a hit
 * animation. A hidden cake stops further flights and hides the bee.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using Fentaza.Dreamscapes;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;

public class Hoppler : EntityBehaviour, IImportantGrid {
	
	[Inject] private MatchThreeBoard _board;
	[Inject] private BoardPool _boardPool;
	[Inject] private MatchThreeSpecialSetting specialSetting;
	[Inject(Id = "DynamicPoolTile")] protected DynamicPoolManager _dynamicPoolTileManager;
	[Inject] private MatchThreeSignal.EntityDespawnedSignal entityDespawnedSignal;
	[Inject] private MatchThreeSignal.TileDespawnedSignal tileDespawnedSignal;
	[Inject] private MatchThreeSignal.TileHpChangedSignal tileHpChangedSignal;
	[Inject] private MatchThreeSignal.TileDecorationDespawnedSignal globalTileDecorationDespawnedSignal;
	protected const string ANIMATOR_PARAMETER_HIT = "Hit";
	protected const string ANIMATOR_PARAMETER_FLYING = "Flying";
	public Tile currentLayeredCake { get; private set; }
	public bool isFlying { get; private set; }
	[Header("Hoppler Base Data")]
	public Animator hopplerAnimator;
	public TileData hopplerTileData;
	public TileData layeredCakeTileData;
	[Header("Hoppler Animation")]
	public GameObject beeObject;
	public AnimationCurve curveXMovement;
	public AnimationCurve curveYMovement;
	[Header("Hoppler Audio")]
	public TileDecorationAudioEffectPlayer audioPlayerFlyingLoop;
	protected bool alive = true;
	protected bool allowToFly = true;
	
	private void Init() {
		alive = true;
		tileDespawnedSignal.Listen(OnTileDespawned);
		tileHpChangedSignal.Listen(OnTileHpChanged);
		globalTileDecorationDespawnedSignal.Listen(OnTileDecorationDespawned);
	}
	
	private void OnDespawn() {
		if (alive) {
			entityDespawnedSignal.Fire(this);
			_dynamicPoolTileManager.DespawnObject(GetComponent<DynamicPoolObject>());
			tileDespawnedSignal.Unlisten(OnTileDespawned);
			tileHpChangedSignal.Unlisten(OnTileHpChanged);
			globalTileDecorationDespawnedSignal.Unlisten(OnTileDecorationDespawned);
			alive = false;
		}
	}
	
	public override void SetEntityData(EntityBehaviourData en) {
		base.SetEntityData(en);
		Init();
		MoveToCake();
	}
	
	protected void Hit() {
		if (hopplerAnimator != null) {
			hopplerAnimator.SetTrigger(ANIMATOR_PARAMETER_HIT);
		}
	}

	protected void SetFlying(bool flying) {
		if (hopplerAnimator != null) {
			hopplerAnimator.SetBool(ANIMATOR_PARAMETER_FLYING, flying);
		}
	}
	
	/// <summary>
	/// With animate set, this plays the flying loop, waits the start duration, moves over
	/// beeFlyingDuration seconds along separate x and y curves, parents itself to the cake, then
	/// waits the end duration. Without animate, it parents at once. isFlying stays true for the
	/// whole run.
	/// </summary>
	protected IEnumerator Coroutine_MovingToCurrentCake(bool animate) {
		isFlying = true;
		if (animate) {
			if (audioPlayerFlyingLoop != null) {
				audioPlayerFlyingLoop.PlayAudio();
			}
			SetFlying(true);
			yield return new WaitForSeconds(specialSetting.beeStartAnimationDuration);
			Vector3 originPosition = transform.position;
			Vector3 targetPosition = currentLayeredCake.transform.position;
			float timer = 0;
			while (timer < 1) {

				// timer is a 0..1 fraction. With beeFlyingDuration 0.5 and frames of about 0.0167
				// s, each step adds about 0.033, so the flight takes about 30 frames. The last
				// value can pass 1 and is passed to the curves as is.
				timer += Time.deltaTime / specialSetting.beeFlyingDuration;
				
				Vector2 desiredPos = Vector2.zero;
				desiredPos.x = Mathf.Lerp(originPosition.x, targetPosition.x, curveXMovement.Evaluate(timer));
				desiredPos.y = Mathf.Lerp(originPosition.y, targetPosition.y, curveYMovement.Evaluate(timer));
				// desiredPos is a Vector2, so this assignment sets z to 0.
				transform.position = desiredPos;
				yield return null;
			}
			// Parenting makes the hoppler move along with the cake tile. Setting the local
			// position to zero snaps it exactly onto the cake.
			transform.SetParent(currentLayeredCake.transform, true);
			transform.localPosition = Vector3.zero;
			SetFlying(false);
			yield return new WaitForSeconds(specialSetting.beeEndAnimationDuration);
			if (audioPlayerFlyingLoop != null) {
				audioPlayerFlyingLoop.StopAudio();
			}
		} else {
			transform.SetParent(currentLayeredCake.transform, true);
			transform.localPosition = Vector3.zero;
		}
		isFlying = false;
		yield return null;
	}
	
	protected void OnTileHpChanged(Tile tile, int currHp, int deltaHp) {
		if (tile == null) {
			return;
		}
		if (tile.Equals(currentLayeredCake)) {
			if (deltaHp < 0) {
				Hit();
			}
		}
	}
	
	protected void OnTileDespawned(Tile tile, TileEntityData despawner) {
		if (!alive) {
			return;
		}
		if (tile.Equals(currentLayeredCake)) {
			// The cake is swapped in place for a hoppler tile, which is the data IsInGoal matches
			// against. The entity itself is then despawned.
			Tile hopplerTile = currentLayeredCake.ChangeToTile(hopplerTileData);
			if (hopplerTile.tileFrameAnimator != null) {
				hopplerTile.tileFrameAnimator.Idle2();
			}
			OnDespawn();
		}
	}
	
	protected void OnTileDecorationDespawned(Tile tile) {
		if (currentLayeredCake == null) {
			return;
		}
		// A decoration leaving the cake changes what IsTileHidden may report, so the flight
		// permission and bee visibility are recomputed.
		if (currentLayeredCake == tile) {
			RefreshAllowToFly();
		}
	}
	
	/// <summary>
	/// Without an argument, as at setup, it takes the tile on its own cell and attaches without
	/// animation. With a cake, it flies there. Nothing happens while allowToFly is false.
	/// </summary>
	public void MoveToCake(Tile newCake = null) {
		if (!allowToFly) {
			return;
		}
		bool animate = false;
		if (newCake == null) {
			Tile currentTile = _board[entityBehaviourData.col][entityBehaviourData.row].tile;
			currentLayeredCake = currentTile;
		} else {
			animate = true;
			currentLayeredCake = newCake;
		}
		RefreshAllowToFly();
		StartCoroutine(Coroutine_MovingToCurrentCake(animate));
	}
	
	public void RefreshAllowToFly() {
		// With no cake, allowToFly keeps its last value and only the bee visibility is reapplied.
		if (currentLayeredCake != null) {
			allowToFly = !currentLayeredCake.IsTileHidden();
		}
		if (beeObject != null) {
			beeObject.SetActive(allowToFly);
		}
	}
	
	public bool IsInGoal(List<GoalProgress> progress) {
		for (int i = 0, len = progress.Count; i < len; i++) {
			if (progress[i].goal.dataTarget.Equals(hopplerTileData)) {
				return true;
			}
		}
		return false;
	}
	
	public GridTile GetImportantTargetGrid(List<GridTile> excludedGrids) {
		if (currentLayeredCake == null) {
			return null;
		}
		if (currentLayeredCake.grid == null) {
			return null;
		}
		if (!excludedGrids.Contains(currentLayeredCake.grid)) {
			return currentLayeredCake.grid;
		}
		return null;
	}
}
