/*
 * Spawns one injected copy of slotPrefab under objectContainer, or under its own transform when
 * none is set, at Start, but only while the win-level reward event is active and its win count is
 * not yet completed.
 */
using UnityEngine;
using Fentaza.Dreamscapes;
using Zenject;

public class WinLevelGownSlot : MonoBehaviour
{
    [Inject]
    private GlobalWinLevelRewardSystem globalWinLevelRewardSystem;

    [Inject]
    private DiContainer _container;

    public GameObject slotPrefab;
    public Transform objectContainer;

    void Awake()
    {
        if (objectContainer == null)
        {
            objectContainer = transform;
        }
    }

    void Start()
    {
        if (slotPrefab == null)
            return;
        if (globalWinLevelRewardSystem.IsEventActive == false)
            return;

        if (globalWinLevelRewardSystem.IsWinLevelCountCompleted())
            return;

        _container.InstantiatePrefab(slotPrefab, objectContainer);
    }
}
