/*
 * A layered decoration on a tile whose hp counts the hits it can still take. Each hit fires the
 * despawned signal, spawns the explosion for the current hp, lowers hp, and switches the front and
 * back sprites to the entry for the new hp. At zero hp it fires the goal signal, destroys itself,
 * and Despawn returns true.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;
using Zenject;

public class TileDecoration : MonoBehaviour {
	[Inject(Id = "DynamicPoolExplosion")] private DynamicPoolManager _dynamicPoolManager;
	[Inject] protected GoalObjectSignal goalObjectDespawned;
	[Inject] private MatchThreeSignal.MatchThreeObjectDespawnedSignal matchThreeObjectDespawnedSignal;
	[SerializeField] private SpriteRenderer frontSpriteRenderer;
	[SerializeField] private SpriteRenderer backSpriteRenderer;
	private int _hp = 0;
	[HideInInspector] public TileDecorationEntityData TileDecorationEntityData;
	public TileDecorationData tileDecorationData {
		get {
			return TileDecorationEntityData.TileDecorationData;
		}
	}

	public Animator animator;

	public void SetTileDecorationEntityData(TileDecorationEntityData tileDecorationEntityData, int index) {
		TileDecorationEntityData = tileDecorationEntityData;
		_hp = tileDecorationEntityData.Hp;
		if (_hp > 0) {
			if (frontSpriteRenderer != null) {
				// The sprite arrays are indexed by hp - 1. With hp 3, entry 2 is shown.
				frontSpriteRenderer.sprite = tileDecorationData.tileDecorationAssetData[_hp - 1].tileDecorationFrontSprite;
			}
			if (backSpriteRenderer != null) {
				backSpriteRenderer.sprite = tileDecorationData.tileDecorationAssetData[_hp - 1].tileDecorationBackSprite;
			}
			Vector3 position = Vector3.zero;
			// Index 2 shifts z by -0.2, so stacked decorations are separated in depth.
			position.z = -0.1f * index;
			transform.localPosition += position;
		}
		if (tileDecorationData != null && tileDecorationData.tileDecorationAnimator != null) {
			animator.runtimeAnimatorController = tileDecorationData.tileDecorationAnimator;
			animator.Rebind();
			animator.Update(Time.deltaTime);
		}
	}
	
	public void SetSortingLayer(int index) {
		if (backSpriteRenderer != null) {
			// The back sprite sorts two below the front sprite. For example, index 10 gives 8 and
			// 10.
			backSpriteRenderer.sortingOrder = index - 2;
		}
		frontSpriteRenderer.sortingOrder = index;
	}

	private void RefreshSprite() {
		if (tileDecorationData != null && _hp > 0) {
			if (frontSpriteRenderer != null) {
				frontSpriteRenderer.sprite = tileDecorationData.tileDecorationAssetData[_hp - 1].tileDecorationFrontSprite;
			}
			if (backSpriteRenderer != null) {
				backSpriteRenderer.sprite = tileDecorationData.tileDecorationAssetData[_hp - 1].tileDecorationBackSprite;
			}
		}
	}

	public bool Despawn(TileEntityData despawner) {
		// hp > 0 indicate decoration is yet to be destroyed

		if (despawner != null && despawner is ExplosiveTileEntityData && !tileDecorationData.destroyableByExplosive) {
			return false;
		}

		if (_hp > 0) {
			matchThreeObjectDespawnedSignal.Fire(tileDecorationData);
			SpawnExplosionEffect();
			_hp--;
			if (_hp <= 0) {
				goalObjectDespawned.Fire(tileDecorationData);
				Destroy(gameObject);
				return true;
			}
			if (animator != null) {
				animator.SetTrigger("Hit");
			}
			RefreshSprite();
		}
		return false;
	}

	public List<GameObject> GetAllPossibleExplosionEffect() {
		List<GameObject> res = new List<GameObject>();
		// One effect is listed for each remaining hp level, from 1 up to _hp.
		for (int i = 1; i <= _hp; i++) {
			res.Add(tileDecorationData.GetExplosionForHp(i));
		}
		return res;
	}

	private void SpawnExplosionEffect() {
		// This is called before the decrement, so a hit at hp 2 spawns the effect for hp 2.
		_dynamicPoolManager.SpawnObject(tileDecorationData.GetExplosionForHp(_hp), transform.position);
	}
}
