// Marks a pooled copy: it remembers its pool so it can put itself back.
using UnityEngine;

public class DynamicPoolObject : MonoBehaviour
{
    [HideInInspector] public DynamicPoolManager owner;
    [HideInInspector] public GameObject sourcePrefab;

    public void DespawnPoolObject()
    {
        if (owner != null)
        {
            owner.DespawnObject(this);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
