/*
 * Spawns a pooled "pop" object that flies from a board position to the goal panel for a goal
 * entity. Start registers a pool for goalObjectPopPrefab. Respawn finds the entity's goal panel,
 * picks the pop prefab, animators and icon from the goal map data, and hands them to
 * GoalObjectPop.Respawn. When no pop prefab can be found, it fires goalRefreshSignal straight
 * away, so the panel still updates.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using Zenject;

public class GoalObjectPool : MonoBehaviour
{
    [Inject] private DiContainer _container;

    /// <summary>
    /// Resolved from the container on each access rather than injected once.
    /// </summary>
    private CanvasGUIGame _canvasGame
    {
        get
        {
            return _container.Resolve<CanvasGUIGame>();
        }
    }
    [Inject] private GoalSpriteMapData _goalSpriteMapData;
    [Inject] private GoalObjectMapData _goalObjectMapData;
    [Inject(Id = "DynamicPoolExplosion")] protected DynamicPoolManager _dynamicPoolManager;
    [Inject] private GoalRefreshSignal goalRefreshSignal;

    public GameObject goalObjectPopPrefab;
    public int initSize = 10;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    private void Init()
    {
        // The pool holds 15 instances and uses the Disable expand method. Respawn spawns prefabs
        // taken from the map data, which can differ from goalObjectPopPrefab.
        _dynamicPoolManager.AddNewPool(goalObjectPopPrefab, 15, PoolExpandMethods.Disable);
    }

    public void Respawn(Transform trans, AbstractAssetData entityData, Sprite overrideSprite = null)
    {

        GUIPanelGoal panelGoal = _canvasGame.GetPanelGoal(entityData);

        // When the entity has no goal panel, or its goal is already completed, nothing happens: no
        // pop and no refresh signal.
        if (panelGoal != null && !panelGoal.goalProgress.IsCompleted)
        {
            GoalObjectData goalObjectData = _goalObjectMapData.GetGoalObjectData(entityData);
            GoalObjectSpriteData goalObjectSpriteData = _goalSpriteMapData.GetGoalObjectData(entityData);

            // Prefab precedence: the default pop prefab, replaced by the entity's own prefab when
            // one is set. Icon precedence: the entity's sprite, then the sprite-map override, then
            // the overrideSprite argument, which always wins.
            GameObject objectPopPrefab = _goalObjectMapData.defaultGoalObjectData.popObjectPrefab;
            Sprite overrideGoalIcon = entityData.Sprite;

            //if goal with such type has new object prefab
            if (goalObjectData != null)
            {
                if (goalObjectData.popObjectPrefab != null)
                {
                    objectPopPrefab = goalObjectData.popObjectPrefab;
                }

                // The sprite-map icon is applied only inside this branch, so sprite data alone,
                // with no goal object data, does not change the icon.
                if (goalObjectSpriteData != null && goalObjectSpriteData.overideGoalIcon != null)
                    overrideGoalIcon = goalObjectSpriteData.overideGoalIcon;
            }

            if (overrideSprite != null)
                overrideGoalIcon = overrideSprite;

            if (objectPopPrefab != null)
            {
                GameObject spawnObj = _dynamicPoolManager.SpawnObject(objectPopPrefab, trans.position);
                GoalObjectPop goalObjectPop = spawnObj.GetComponent<GoalObjectPop>();

                // Animators are swapped only for entities with goal object data; otherwise the
                // pooled object keeps whatever controllers it last had.
                if (goalObjectData != null)
                    goalObjectPop.SetAnimator(goalObjectData.basePopAnimator, goalObjectData.additionalAnimator);

                goalObjectPop.Respawn(trans, overrideGoalIcon,
                    panelGoal.imageGoal.transform, entityData);
            }
            else
            {
                goalRefreshSignal.Fire(entityData);
            }
        }
    }
}
