/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Fentaza.Dreamscapes.Environment.Pathfinding {
    public class WaypointNode : MonoBehaviour {

    }
}
