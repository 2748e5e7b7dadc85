/*
 * Component holding a prefab asset reference and an override flag, with an overridable empty
 * Reset.
 */
using UnityEngine;
using AdvancedInspector;

public class PrefabBasedMono : MonoBehaviour, IResetAble
{
    public bool overrideSelf;
    [DontAllowSceneObject]
    public GameObject objectPrefab;
    public virtual void Reset() { }
}
