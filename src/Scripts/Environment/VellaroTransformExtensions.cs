// Removes all children of a transform at once (edit-time builders).
using UnityEngine;

namespace Vellaro.Extensions
{
    public static class VellaroTransformExtensions
    {
        public static void DestroyChildrenImmediate(this Transform transform)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
                Object.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }
}
