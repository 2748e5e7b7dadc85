/*
 * Tags a GameObject with a string identifier and an optional component reference.
 */
using UnityEngine;

namespace Fentaza.ObjectIdentifier
{
    public class ObjectIdentifier : MonoBehaviour
    {
        public Component component;
        public string identifier;
    }
}
