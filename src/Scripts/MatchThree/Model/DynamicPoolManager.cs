// Object pool for board pieces and effects: pools of prefab copies that are spawned at a position and despawned back.
using System.Collections.Generic;
using UnityEngine;

public class DynamicPoolManager : MonoBehaviour
{
    /// <summary>
    /// One pool per prefab: free holds idle copies in the order they were queued, and inUse lists
    /// handed-out copies oldest first, which is the order recycling takes them.
    /// </summary>
    private class Pool
    {
        public GameObject prefab;
        public PoolExpandMethods expandMethod;
        /// <summary>
        /// Set on the first growth, so ONE_TIME_DOUBLE grows only once and later shortages recycle.
        /// </summary>
        public bool expandedOnce;
        public readonly Queue<DynamicPoolObject> free = new Queue<DynamicPoolObject>();
        public readonly List<DynamicPoolObject> inUse = new List<DynamicPoolObject>();
    }

    [Zenject.InjectOptional] private Zenject.DiContainer _container;   // the scene's pools make injected copies
    /// <summary>
    /// Keyed by the prefab asset itself, so different prefabs never share copies.
    /// </summary>
    private readonly Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();

    /// <summary>
    /// Creates the pool on first use and adds count inactive copies. Calling it again for the same
    /// prefab only adds copies and keeps the first expand method.
    /// </summary>
    public void AddNewPool(GameObject prefab, int count, PoolExpandMethods expandMethod = PoolExpandMethods.DOUBLE)
    {
        if (prefab == null) return;
        Pool pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new Pool { prefab = prefab, expandMethod = expandMethod };
            pools.Add(prefab, pool);
        }
        for (int i = 0; i < count; i++)
        {
            pool.free.Enqueue(CreateInstance(pool));
        }
    }

    public GameObject SpawnObject(GameObject prefab, Vector3 position)
    {
        if (prefab == null) return null;
        Pool pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            // An unknown prefab gets a pool of one copy using the DOUBLE method.
            AddNewPool(prefab, 1);
            pool = pools[prefab];
        }

        DynamicPoolObject item = TakeFree(pool);
        item.transform.position = position;
        item.gameObject.SetActive(true);
        pool.inUse.Add(item);
        return item.gameObject;
    }

    public void DespawnObject(DynamicPoolObject item)
    {
        if (item == null) return;
        Pool pool;
        if (item.sourcePrefab == null || !pools.TryGetValue(item.sourcePrefab, out pool))
        {
            item.gameObject.SetActive(false);
            return;
        }
        // A copy that is not in use, because it was already despawned or recycled, is ignored, so
        // despawning twice never queues it twice.
        if (!pool.inUse.Remove(item)) return;
        item.gameObject.SetActive(false);
        // Moved back under the manager, leaving whatever parent it had while in use.
        item.transform.SetParent(transform, false);
        pool.free.Enqueue(item);
    }

    // A free copy, growing the pool as its expand method allows, or else recycling the oldest copy in use.
    private DynamicPoolObject TakeFree(Pool pool)
    {
        // Copies destroyed elsewhere are dropped first, so the size and the oldest-copy choice see
        // only live copies.
        pool.inUse.RemoveAll(x => x == null);
        while (pool.free.Count > 0 && pool.free.Peek() == null)
        {
            pool.free.Dequeue();
        }
        if (pool.free.Count == 0)
        {
            // free is empty here, so size is the number of copies in use. Growing adds that many,
            // for example 4 new copies when 4 are in use (8 in all), and at least one when none
            // are in use.
            int size = pool.free.Count + pool.inUse.Count;
            bool grow = pool.expandMethod == PoolExpandMethods.DOUBLE
                || (pool.expandMethod == PoolExpandMethods.ONE_TIME_DOUBLE && !pool.expandedOnce);
            // A pool with nothing in use always grows, whatever its method, because there is no
            // copy to recycle.
            if (grow || pool.inUse.Count == 0)
            {
                pool.expandedOnce = true;
                for (int i = 0; i < Mathf.Max(1, size); i++)
                {
                    pool.free.Enqueue(CreateInstance(pool));
                }
            }
            else
            {
                // FIFO and Disable, and ONE_TIME_DOUBLE after its single growth, deactivate the
                // oldest in-use copy and hand it out again. Its previous user is not told, and
                // SpawnObject adds it back at the end of inUse.
                DynamicPoolObject oldest = pool.inUse[0];
                pool.inUse.RemoveAt(0);
                oldest.gameObject.SetActive(false);
                return oldest;
            }
        }
        return pool.free.Dequeue();
    }

    private DynamicPoolObject CreateInstance(Pool pool)
    {
        // With a container, copies are made through it so their components are injected; every
        // copy starts inactive under the manager.
        GameObject copy = _container != null ? _container.InstantiatePrefab(pool.prefab, transform) : Instantiate(pool.prefab, transform);
        copy.SetActive(false);
        DynamicPoolObject item = copy.GetComponent<DynamicPoolObject>();
        // Prefabs without the marker get one, and every copy records its manager and prefab so
        // that DespawnObject can find its pool.
        if (item == null) item = copy.AddComponent<DynamicPoolObject>();
        item.owner = this;
        item.sourcePrefab = pool.prefab;
        return item;
    }
}
