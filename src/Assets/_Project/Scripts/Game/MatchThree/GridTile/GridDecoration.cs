// A decoration on a grid cell: takes a hit point each time its cell is cleared, counts for the goals when gone, can glide to another cell.
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;

public class GridDecoration : MonoBehaviour
{
    /// <summary>
    /// The explosion effects are spawned from the pool bound under this id.
    /// </summary>
    [Inject(Id = "DynamicPoolExplosion")] private DynamicPoolManager _dynamicPoolManager;
    [Inject] protected GoalObjectSignal goalObjectDespawned;
    [Inject] private MatchThreeSignal.MatchThreeObjectDespawnedSignal matchThreeObjectDespawnedSignal;

    [SerializeField] private SpriteRenderer spriteRenderer;
    public float moveDuration = 0.3f;

    /// <summary>
    /// Starts at 0, so IsDestroyable is false until SetGridDecorationEntityData runs.
    /// </summary>
    private int _hp = 0;
    [HideInInspector] public GridDecorationEntityData GridDecorationEntityData;

    public GridDecorationData gridDecorationData
    {
        get { return GridDecorationEntityData != null ? GridDecorationEntityData.GridDecorationData : null; }
    }

    public bool IsDestroyable
    {
        get { return gridDecorationData != null && gridDecorationData.destroyable && _hp > 0; }
    }

    public void SetGridDecorationEntityData(GridDecorationEntityData gridDecorationEntityData)
    {
        GridDecorationEntityData = gridDecorationEntityData;
        // Hp is copied here once. Later hits lower only _hp and leave the entity data's Hp
        // unchanged.
        _hp = gridDecorationEntityData != null ? gridDecorationEntityData.Hp : 0;
        RefreshSprite();
    }

    // Takes one hit point; true when the decoration is gone.
    public bool TryDestroyDecoration()
    {
        if (!IsDestroyable)
            return false;

        // The despawn signal fires on every hit. The goal signal fires only on the last hit.
        matchThreeObjectDespawnedSignal.Fire(gridDecorationData);
        // Spawned before the decrement, so the effect matches the hit point being lost. With Hp 2,
        // the first hit spawns entry 1's effect, drops _hp to 1, shows entry 0's sprite and
        // returns false. The second hit spawns entry 0's effect, fires the goal signal, destroys
        // the object and returns true.
        SpawnExplosionEffect();
        _hp--;
        if (_hp <= 0)
        {
            goalObjectDespawned.Fire(gridDecorationData);
            Destroy(gameObject);
            return true;
        }
        RefreshSprite();
        return false;
    }

    public List<GameObject> GetAllPossibleExplosionEffect()
    {
        var res = new List<GameObject>();
        // Lists one effect per remaining hit point: _hp 3 gives entries 0, 1 and 2. Entries can be
        // null when no asset list is set.
        for (int i = 1; i <= _hp; i++)
            res.Add(GetExplosionForHp(i));
        return res;
    }

    public virtual void MoveToTargetPosition(Vector3 targetPosition)
    {
        StartCoroutine(Coroutine_MoveToPosition(targetPosition));
    }

    protected virtual IEnumerator Coroutine_MoveToPosition(Vector3 targetPosition)
    {
        Vector3 start = transform.position;
        float time = 0f;
        // Moves by elapsed time. With moveDuration 0 the loop is skipped, and the line after it
        // places the decoration at the target at once.
        while (time < moveDuration)
        {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(start, targetPosition, moveDuration > 0f ? time / moveDuration : 1f);
            yield return null;
        }
        // Snaps to the exact target in case the last frame's step stopped short of it.
        transform.position = targetPosition;
    }

    private void RefreshSprite()
    {
        // At 0 hit points the sprite is left unchanged.
        if (spriteRenderer == null || gridDecorationData == null || _hp <= 0)
            return;
        var assets = gridDecorationData.gridDecorationAssetData;
        if (assets != null && assets.Count > 0)
            spriteRenderer.sprite = assets[Mathf.Clamp(_hp - 1, 0, assets.Count - 1)].gridDecorationSprite;
        else
            spriteRenderer.sprite = gridDecorationData.Sprite;
    }

    private GameObject GetExplosionForHp(int hp)
    {
        var assets = gridDecorationData != null ? gridDecorationData.gridDecorationAssetData : null;
        if (assets == null || assets.Count == 0)
            return null;
        return assets[Mathf.Clamp(hp - 1, 0, assets.Count - 1)].explosionPrefab;
    }

    private void SpawnExplosionEffect()
    {
        var explosion = GetExplosionForHp(_hp);
        if (explosion != null && _dynamicPoolManager != null)
            _dynamicPoolManager.SpawnObject(explosion, transform.position);
    }
}
