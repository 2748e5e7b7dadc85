/*
 * Finds ObjectIdentifier tags on a transform by requested type, and optionally by identifier, then
 * resolves them to a component or a GameObject. A tag with no component stands for the GameObject
 * itself. A tag with a component matches any type related to that component's type by equality or
 * by inheritance in either direction. GetComponentByObjectID and GetGameObjectByID both go through
 * GetObjectIdentifier.
 */
using System;
using System.Linq;
using Fentaza.ObjectIdentifier;
using UnityEngine;

public static class ObjectIdentifierTransformExtension
{
    /// <summary>
    /// Searches only this transform's own tags and returns the first match in component order, or
    /// null.
    /// </summary>
    public static Fentaza.ObjectIdentifier.ObjectIdentifier GetObjectIdentifierByType(this Transform transform, Type type)
    {
        var objectIdentifiers = transform.GetComponents<Fentaza.ObjectIdentifier.ObjectIdentifier>();
        if (objectIdentifiers != null && objectIdentifiers.Length > 0)
        {
            Fentaza.ObjectIdentifier.ObjectIdentifier objectIdentifier = null;
            if (type.Equals(typeof(GameObject)))
            {
                objectIdentifier = objectIdentifiers.ToList().Find(x => x.component == null);
            }
            else // Semua component
            {
                objectIdentifier = objectIdentifiers.ToList().Find(x => x.component != null && x.component.GetType().TypeEqualsIncludeSubClass(type));
            }

            if (objectIdentifier != null)
            {
                return objectIdentifier;
            }
        }

        return null;
    }

    public static Fentaza.ObjectIdentifier.ObjectIdentifier GetObjectIdentifier(this Transform transform, string id, Type type, bool includeChildren = true)
    {
        Fentaza.ObjectIdentifier.ObjectIdentifier[] objectIdentifiers = null;
        if (includeChildren)
        {
            // Passing true also collects tags on inactive children.
            objectIdentifiers = transform.GetComponentsInChildren<Fentaza.ObjectIdentifier.ObjectIdentifier>(true);
        }
        else
        {
            objectIdentifiers = transform.GetComponents<Fentaza.ObjectIdentifier.ObjectIdentifier>();
        }

        if (objectIdentifiers != null && objectIdentifiers.Length > 0)
        {
            Fentaza.ObjectIdentifier.ObjectIdentifier objectIdentifier = null;
            if (type.Equals(typeof(GameObject)))
            {
                objectIdentifier = objectIdentifiers.ToList().Find(x => x.identifier.Equals(id) && x.component == null);
            }
            else // Semua component
            {
                objectIdentifier = objectIdentifiers.ToList().Find(x => x.identifier.Equals(id) && x.component != null && x.component.GetType().TypeEqualsIncludeSubClass(type));
            }

            if (objectIdentifier != null)
            {
                return objectIdentifier;
            }
        }

        return null;
    }

    public static T GetComponentByObjectID<T>(this Transform transform, string id, bool includeChildren = true) where T : UnityEngine.Object
    {
        Fentaza.ObjectIdentifier.ObjectIdentifier objectIdentifier = transform.GetObjectIdentifier(id, typeof(T), includeChildren);
        if (objectIdentifier != null)
        {
            // Fetches T from the tag's GameObject rather than from the stored component reference,
            // so the first T on that GameObject is returned.
            return objectIdentifier.GetComponent<T>();
        }

        return null;
    }

    public static GameObject GetGameObjectByID(this Transform transform, string id, bool includeChildren = true)
    {
        Fentaza.ObjectIdentifier.ObjectIdentifier objectIdentifier = transform.GetObjectIdentifier(id, typeof(GameObject), includeChildren);
        if (objectIdentifier != null)
        {
            return objectIdentifier.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Because subclassing is checked both ways, asking for MonoBehaviour matches a tag holding a
    /// subclass, and asking for a subclass matches a tag holding its base type.
    /// </summary>
    public static bool TypeEqualsIncludeSubClass(this Type type, Type otherType) {
        return type.Equals(otherType) || type.IsSubclassOf(otherType) || otherType.IsSubclassOf(type);
    }
}
