using UnityEngine;
using Zenject;

public class MatchThreeTileMatchViewController : IInitializable, System.IDisposable {

	[Inject] private Fentaza.Dreamscapes.MatchThreeSignal.TileDespawnedSignal tileDespawnedSignal;
	[Inject] private Fentaza.Dreamscapes.MatchThreeSignal.TileGatherSignal tileGatherSignal;
	[Inject] private Fentaza.Dreamscapes.MatchThreeSignal.ExplosiveTileSpawnedSignal explosiveTileSpawnedSignal;
	[Inject] private MatchThreeAssets matchThreeAssets;
	[Inject (Id = "DynamicPoolExplosion")] protected DynamicPoolManager _dynamicPoolManager;

	[Inject] private MatchThreeBoard board;


	public void Initialize () {
		// add initial pool
		InitPool ();

		tileDespawnedSignal.Listen (HandleTileDespawned);
		tileGatherSignal.Listen (HandleTileGather);
		explosiveTileSpawnedSignal.Listen (HandleExplosiveTileSpawned);
	}

	public void Dispose () {
		tileDespawnedSignal.Unlisten (HandleTileDespawned);
		tileGatherSignal.Unlisten (HandleTileGather);
		explosiveTileSpawnedSignal.Unlisten (HandleExplosiveTileSpawned);
	}

	private void InitPool () {
		if (matchThreeAssets.particleGridGlowPrefab != null) {
            int fillable = 0;
            board.ExecuteActionOnAllGrid (grid => {
                if(grid.IsMoveAble(true, true)) {
                    fillable++;
                }
            });

			_dynamicPoolManager.AddNewPool (matchThreeAssets.particleGridGlowPrefab, fillable++);
		}
	}

	private void HandleTileDespawned (Tile tile, Fentaza.Dreamscapes.TileEntityData despawner) {
		if ((tile != null && tile.IsExplosive) || (despawner != null && despawner is Fentaza.Dreamscapes.ExplosiveTileEntityData)) { // HACK: we using spawned signal & TileEntityData.DespawnAfterSpawn to solve the problem for black tile, to re-enable this function
			// play particle fx on gather or despawned because we prefer the explosion under it
			SpawnEffect (tile.grid.transform.position);
		}
	}

	private void HandleTileGather (Tile tile) {
		if (tile != null) {
			// spawn effect when tile gather for the tile gather (1 board)
			SpawnEffect (tile.grid.transform.position);
		}
	}

	private void HandleExplosiveTileSpawned (Tile tile) {
		if (tile != null) {
			// spawn effect when tile spawned for the tile despawner (2 board)
			SpawnEffect (tile.grid.transform.position);
		}
	}

	private void SpawnEffect (Vector3 spawnPosition) {
		_dynamicPoolManager.SpawnObject (matchThreeAssets.particleGridGlowPrefab, spawnPosition);
	}
}
