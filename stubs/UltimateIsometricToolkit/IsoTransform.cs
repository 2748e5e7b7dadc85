// Stand-in for Ultimate Isometric Toolkit: iso-space transforms projected to transform.position, iso box colliders and ray casts against them.
using UltimateIsometricToolkit.physics;
using UnityEngine;
using Assets.UltimateIsometricToolkit.Scripts.Utils;

namespace Assets.UltimateIsometricToolkit.Scripts.Core
{
    /// <summary>A position and size in iso space; setting the position places the object at its projection.</summary>
    public class IsoTransform : MonoBehaviour
    {
        [SerializeField] Vector3 _position;
        [SerializeField] Vector3 _size = Vector3.one;

        public Vector3 Position
        {
            get => _position;
            set { _position = value; transform.position = Isometric.IsoToUnitySpace(value); }
        }

        public void Translate(Vector3 delta) => Position = Position + delta;

        // In the player's dump: where it stands on the screen's plane (what a walker changes).
        public override string DescribeForDump() => isActiveAndEnabled ? "at " + transform.position.x.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture)
            + "," + transform.position.y.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) : null;
    }
}

namespace Assets.UltimateIsometricToolkit.Scripts.Utils
{
    /// <summary>
    /// The projection: unity.x = (iso.x - iso.z)·cos30°, unity.y = (iso.x + iso.z)·sin30° + iso.y, unity.z = iso.x + iso.z (depth).
    /// </summary>
    public static class Isometric
    {
        const float Cos = 0.8660254f, Sin = 0.5f;

        public static Vector3 IsoToUnitySpace(Vector3 iso) =>
            new Vector3((iso.x - iso.z) * Cos, (iso.x + iso.z) * Sin + iso.y, iso.x + iso.z);

        public static Vector3 UnityToIsoSpace(Vector3 unity)
        {
            float diff = unity.x / Cos, sum = unity.z;
            return new Vector3((sum + diff) * 0.5f, unity.y - sum * Sin, (sum - diff) * 0.5f);
        }

        /// <summary>The ray under the mouse, in iso space.</summary>
        public static Ray MouseToIsoRay()
        {
            var cam = Camera.main;
            var ray = cam != null ? cam.ScreenPointToRay(Input.mousePosition) : new Ray(Input.mousePosition, Vector3.forward);
            var origin = UnityToIsoSpace(ray.origin);
            return new Ray(origin, UnityToIsoSpace(ray.origin + ray.direction) - origin);
        }
    }
}

namespace Assets.UltimateIsometricToolkit.Scripts.physics
{
    using Assets.UltimateIsometricToolkit.Scripts.Core;

    public struct IsoRaycastHit
    {
        public IsoBoxCollider Collider;
        public IsoTransform IsoTransform;
        public Vector3 Point;
        public float Distance;
    }

    public static class IsoPhysics
    {
        /// <summary>The nearest active iso box collider on the mask's layers that the iso-space ray meets.</summary>
        public static bool Raycast(Ray ray, out IsoRaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = ~0)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<IsoBoxCollider>())
            {
                if (!box.isActiveAndEnabled || ((1 << box.gameObject.layer) & layerMask) == 0) continue;
                if (box.Intersect(ray, out float t) && t <= best)
                {
                    best = t; found = true;
                    hitInfo = new IsoRaycastHit { Collider = box, IsoTransform = box.GetComponent<IsoTransform>(), Point = ray.GetPoint(t), Distance = t };
                }
            }
            return found;
        }
    }
}

namespace UltimateIsometricToolkit.physics
{
    using Assets.UltimateIsometricToolkit.Scripts.Core;

    /// <summary>A box in iso space around the object's IsoTransform position (plus Center).</summary>
    public class IsoBoxCollider : MonoBehaviour
    {
        public Vector3 Size = Vector3.one;
        public Vector3 Center;

        internal bool Intersect(Ray ray, out float distance)
        {
            var iso = GetComponent<IsoTransform>();
            var c = (iso != null ? iso.Position : Vector3.zero) + Center;
            Vector3 min = c - Size * 0.5f, max = c + Size * 0.5f;
            float tMin = 0f, tMax = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                float o = ray.origin[a], d = ray.direction[a];
                if (Mathf.Abs(d) < 1e-6f)
                {
                    if (o < min[a] || o > max[a]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (min[a] - o) / d, t2 = (max[a] - o) / d;
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                tMin = Mathf.Max(tMin, t1); tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) { distance = 0; return false; }
            }
            distance = tMin;
            return true;
        }
    }
}

// Namespaces of the toolkit that the game imports without using a type from them.
namespace UltimateIsometricToolkit.TilemapObject { }
namespace Assets.UltimateIsometricToolkit.Scripts.Run_time_Pathfinding.Legacy.TilemapNav { }
namespace Assets.UltimateIsometricToolkit.Scripts.Run_time_Pathfinding._2DMapLoader { }
