// Vector helpers: a copy with one component replaced (WithX/WithY/WithZ) or offset (ByX/ByY).
using UnityEngine;

namespace Vellaro.Extension
{
    public static class VellaroVectorExtensions
    {
        public static Vector3 WithX(this Vector3 v, float x) { v.x = x; return v; }
        public static Vector3 WithY(this Vector3 v, float y) { v.y = y; return v; }
        public static Vector3 WithZ(this Vector3 v, float z) { v.z = z; return v; }

        public static Vector2 ByX(this Vector2 v, float dx) { v.x += dx; return v; }
        public static Vector2 ByY(this Vector2 v, float dy) { v.y += dy; return v; }
    }
}
