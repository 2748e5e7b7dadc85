/*
 * Spawns a pooled explosion effect at this object's position. It uses the sibling Tile's own
 * effect prefab when one is set and falls back to defaultExplosionPrefab otherwise.
 */
using Zenject;
using UnityEngine;

public class ExplosionEffectSpawner : MonoBehaviour
{
	[Inject]
	private DiContainer _container;

	[Inject(Id = "DynamicPoolExplosion")]
	private DynamicPoolManager _dynamicPoolManager;

	public GameObject defaultExplosionPrefab;

	private Tile tile;

	#region Unity

	void Awake()
	{
		tile = GetComponent<Tile>();
	}

	#endregion

	public void Explode()
    {
		GameObject prefab = defaultExplosionPrefab;

		// A tile that has entity data but no prefab of its own logs an error naming that entity
		// and the tile's type, then still uses the default prefab.
		if(tile.ExplosionEffectPrefab != null)
		{
			prefab = tile.ExplosionEffectPrefab;
		}
		else
		{
			if(tile.entityBehaviourData != null &&
			  tile.entityBehaviourData.entityData != null)
			{
				Debug.LogError("Null Explosion (Report To Morgan) : " + tile.entityBehaviourData.entityData.name + " " + tile.GetType());
			}
		}

		_dynamicPoolManager.SpawnObject(prefab, transform.position);
    }
}
