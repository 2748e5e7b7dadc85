/*
 * Shows a pooled selection particle on each picked board cell and returns it to the pool when the
 * cell is unpicked. Initialize must run first, because it creates the key map and the pool before
 * subscribing to the pick signal; Dispose unsubscribes. Cells are keyed by column and row, so each
 * holds at most one particle.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;

public class MatchThreeTilePickHandler : IInitializable, System.IDisposable {

	[Inject (Id = "DynamicPoolExplosion")] protected DynamicPoolManager _dynamicPoolManager;
	[Inject] private Fentaza.Dreamscapes.MatchThreeSignal.TilePickedSignal tilePickedSignal;
	[Inject] private MatchThreeSetting matchThreeSetting;
	[Inject] private MatchThreeAssets matchThreeAssets;

	/// <summary>
	/// Maps a "column-row" key, such as "3-5" for column 3, row 5, to the particle spawned for that
	/// cell.
	/// </summary>
	private Dictionary<string, DynamicPoolObject> selectParticle;

	public void Initialize () {
		InitPool ();
		tilePickedSignal.Listen (HandleTilePicked);
	}

	public void Dispose () {
		tilePickedSignal.Unlisten (HandleTilePicked);
	}

	private void InitPool () {
		selectParticle = new Dictionary<string, DynamicPoolObject> ();

		if (matchThreeAssets.particleSelectionPrefab != null) {
			_dynamicPoolManager.AddNewPool (matchThreeAssets.particleSelectionPrefab, matchThreeAssets.particleSelectionInitPoolSize);
		}
	}

	private void HandleTilePicked (Tile tile, bool picked) {
		string key = string.Format ("{0}-{1}", tile.column, tile.row);

		Vector2 tilePosition = matchThreeSetting.GetTilePosition (tile.column, tile.row);

		if (picked) {
			// if already exists in dictionary, return
			if (selectParticle.ContainsKey (key)) {
				// A repeated pick signal for the same cell is ignored rather than stacking
				// particles.
				return;
			}

			if (matchThreeAssets.particleSelectionPrefab == null) {
				// With no prefab set, InitPool made no pool, so nothing is spawned.
				return;
			}

			// spawn new object
			DynamicPoolObject particle = _dynamicPoolManager.SpawnObject (matchThreeAssets.particleSelectionPrefab, tilePosition).GetComponent<DynamicPoolObject> ();

			// add to dictionary
			selectParticle.Add (key, particle);
		} else {
			// if not exists in dictionary, return
			if (!selectParticle.ContainsKey (key)) {
				// Unpicking a cell that has no particle does nothing.
				return;
			}

			// despawn
			_dynamicPoolManager.DespawnObject (selectParticle[ key ]);

			// remove from dictionary
			selectParticle.Remove (key);
		}
	}
}
