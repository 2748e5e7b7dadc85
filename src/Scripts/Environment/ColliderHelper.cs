/*
 * Editor-time tool that replaces the object's first Collider2D with a trigger PolygonCollider2D;
 * in play mode the component removes itself in Awake.
 */
using AdvancedInspector;
using UnityEngine;

public class ColliderHelper : MonoBehaviour
{
    [Inspect]
    public void UpdateCollider()
    {
        var oldCollider = gameObject.GetComponent<Collider2D>();

        if (oldCollider != null)
        {
            DestroyImmediate(oldCollider);
        }

        oldCollider = gameObject.AddComponent<PolygonCollider2D>();
        oldCollider.isTrigger = true;
    }

    private void Awake()
    {
        if (Application.isPlaying)
        {
            Destroy(this);
        }
    }
}
