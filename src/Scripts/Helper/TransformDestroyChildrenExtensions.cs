// Destroys all children of a transform (hidden and detached at once, destroyed at the end of the frame unless immediate).
using UnityEngine;

public static class TransformDestroyChildrenExtensions
{
    public static void DestroyChildren(this Transform transform, bool immediate = false)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i);
            if (immediate)
            {
                Object.DestroyImmediate(child.gameObject);
                continue;
            }
            child.gameObject.SetActive(false);
            child.SetParent(null, false);
            Object.Destroy(child.gameObject);
        }
    }
}
