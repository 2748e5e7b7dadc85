// How a goal object pops towards the goal panel: its prefab and animators.
using UnityEngine;

[System.Serializable]
public class GoalObjectData
{
    public AbstractAssetData goalObject;
    public GameObject popObjectPrefab;
    public RuntimeAnimatorController basePopAnimator;
    public RuntimeAnimatorController additionalAnimator;
}
