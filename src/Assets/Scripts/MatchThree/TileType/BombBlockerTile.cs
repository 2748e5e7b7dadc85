/*
 * When a live explosion radius that carries data enters this tile's 2D trigger, the tile asks its
 * bomb-blocker data whether that explosive can be blocked, and if so tells the radius it was
 * blocked.
 */
using UnityEngine;
using Fentaza.Dreamscapes;

public class BombBlockerTile : Tile {
    public TileBombBlockerData bombBlockerData {
        get {
			if (tileData != null) {
				return (TileBombBlockerData) tileData;
			}
			return null;
        }
    }

	private void OnTriggerEnter2D(Collider2D col) {
		ExplosionRadius explosionRadiusOriginator = col.GetComponent<ExplosionRadius>();
		if (explosionRadiusOriginator != null) {
			if (explosionRadiusOriginator.expData != null && explosionRadiusOriginator.isAlive) {
				if (bombBlockerData != null && bombBlockerData.CanBlock(explosionRadiusOriginator.expData.ExplosiveData)) {
					explosionRadiusOriginator.BlockByBlocker();
				}
			}
		}
	}
}
