// Whether a position lies inside a rectangle given by its lower-left and upper-right corners (x and y only).
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public static class Vector3BoundsExtensions
    {
        public static bool IsBetween(this Vector3 position, Vector2 min, Vector2 max)
        {
            return position.x >= min.x && position.x <= max.x && position.y >= min.y && position.y <= max.y;
        }
    }
}
