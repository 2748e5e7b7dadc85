// Component helpers: whether an object has a component, and the components of its children without its own.
using System.Linq;
using UnityEngine;

namespace Vellaro.Extension
{
    public static class VellaroComponentExtensions
    {
        public static bool HasComponent<T>(this GameObject gameObject) where T : Component
        {
            return gameObject.GetComponent<T>() != null;
        }

        public static bool HasComponent<T>(this Transform transform) where T : Component
        {
            return transform.GetComponent<T>() != null;
        }

        public static T[] GetComponentsInChildrenOnly<T>(this Transform transform, bool includeInactive) where T : Component
        {
            return transform.GetComponentsInChildren<T>(includeInactive).Where(c => c.transform != transform).ToArray();
        }
    }
}
