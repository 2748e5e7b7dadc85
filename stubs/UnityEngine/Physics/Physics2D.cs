// Stand-in for 2D physics without simulation: colliders answer point and ray tests in their local space; Rigidbody2D keeps values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual bool ContainsLocal(Vector2 p) => false;
        internal virtual Rect LocalRect => new Rect(offset, Vector2.zero);
        // Points of the outline in local space (for segment tests); circles answer analytically.
        internal virtual Vector2[] Outline => new Vector2[0];
        public bool OverlapPoint(Vector2 point) => ContainsLocal(transform.InverseTransformPoint(point));
        // In the player's dump: the world point where a tap reaches it.
        public override string DescribeForDump() => isActiveAndEnabled ? "at " + bounds.center.x.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture)
            + "," + bounds.center.y.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) : null;
        public Bounds bounds
        {
            get
            {
                var r = LocalRect;
                var pts = new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax) }.Select(p => (Vector2)transform.TransformPoint(p)).ToArray();
                float x0 = pts.Min(p => p.x), x1 = pts.Max(p => p.x), y0 = pts.Min(p => p.y), y1 = pts.Max(p => p.y);
                return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0));
            }
        }
        // First crossing of the local-space segment a->b with the outline, as a fraction of the segment; -1 if none.
        internal virtual float Cast(Vector2 a, Vector2 b)
        {
            if (ContainsLocal(a)) return 0;
            var o = Outline; float best = -1;
            for (int i = 0; i < o.Length; i++)
            {
                var p = o[i]; var q = o[(i + 1) % o.Length];
                var d = b - a; var e = q - p; float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                var w = p - a; float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
                if (t >= 0 && t <= 1 && u >= 0 && u <= 1 && (best < 0 || t < best)) best = t;
            }
            return best;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Rect LocalRect => new Rect(offset - size / 2, size);
        internal override bool ContainsLocal(Vector2 p) => LocalRect.Contains(p);
        internal override Vector2[] Outline { get { var r = LocalRect; return new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax), new Vector2(r.xMin, r.yMax) }; } }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> m_Paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public Vector2[] points { get => m_Paths[0]; set => m_Paths[0] = value ?? new Vector2[0]; }
        internal override Vector2[] Outline => m_Paths[0].Select(p => p + offset).ToArray();
        internal override Rect LocalRect
        {
            get
            {
                var all = m_Paths.SelectMany(p => p).ToArray();
                if (all.Length == 0) return new Rect(offset, Vector2.zero);
                return Rect.MinMaxRect(all.Min(p => p.x) + offset.x, all.Min(p => p.y) + offset.y, all.Max(p => p.x) + offset.x, all.Max(p => p.y) + offset.y);
            }
        }
        internal override bool ContainsLocal(Vector2 p)
        {
            p -= offset; bool inside = false;
            foreach (var path in m_Paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                    if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x) inside = !inside;
            return inside;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public float gravityScale { get; set; } = 1;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public class Joint2D : Behaviour { }
    /// <summary>
    /// Empty here, while Unity's carries the colliders, bodies, contact points and relative
    /// velocity of a collision.
    /// </summary>
    public class Collision2D
    {
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;

        // The only simulation: bodies move by their velocity (gravity on dynamic ones) and trigger overlaps send
        // OnTriggerEnter2D/Stay2D/Exit2D; there is no collision response.
        static HashSet<(Collider2D, Collider2D)> s_Pairs = new HashSet<(Collider2D, Collider2D)>();
        internal static void Reset() => s_Pairs = new HashSet<(Collider2D, Collider2D)>();
        internal static void Step(float dt)
        {
            if (!autoSimulation) return;
            var bodies = Scenes.AllLiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components.OfType<Rigidbody2D>()).Where(b => b.simulated).ToList();
            if (bodies.Count == 0 && s_Pairs.Count == 0) return;
            var all = Colliders(AllLayers).ToList();
            foreach (var b in bodies)
            {
                if (b.bodyType == RigidbodyType2D.Static) continue;
                if (b.bodyType == RigidbodyType2D.Dynamic) b.velocity += gravity * b.gravityScale * dt;
                if (b.velocity != Vector2.zero) b.position += b.velocity * dt;
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            var moving = all.Where(c => c.attachedRigidbody != null && c.attachedRigidbody.simulated).ToList();
            foreach (var a in moving)
            {
                var ab = a.bounds;
                foreach (var c in all)
                {
                    if (c == a || !(a.isTrigger || c.isTrigger) || a.attachedRigidbody == c.attachedRigidbody) continue;
                    var pair = a.m_Id < c.m_Id ? (a, c) : (c, a);
                    if (now.Contains(pair)) continue;
                    var cb = c.bounds;
                    // Overlap is tested on world bounding boxes, edges included, and not on the
                    // shapes as in Unity. A polygon and a box whose boxes touch but whose outlines
                    // do not still send trigger messages.
                    if (ab.max.x >= cb.min.x && ab.min.x <= cb.max.x && ab.max.y >= cb.min.y && ab.min.y <= cb.max.y) now.Add(pair);
                }
            }
            foreach (var p in now) Send(p, s_Pairs.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in s_Pairs) if (!now.Contains(p)) Send(p, "OnTriggerExit2D");
            s_Pairs = now;
        }
        static void Send((Collider2D a, Collider2D b) p, string message)
        {
            if (p.a != null && p.b != null) { Deliver(p.a, p.b, message); Deliver(p.b, p.a, message); }
            else { if (p.a != null) Deliver(p.a, p.b, message); if (p.b != null) Deliver(p.b, p.a, message); }
        }
        static void Deliver(Collider2D self, Collider2D other, string message)
        {
            if (message != "OnTriggerExit2D" && other == null) return;
            foreach (var mb in self.gameObject.m_Components.OfType<MonoBehaviour>().ToList())
                if (mb.m_EnableCalled && Messages.FindMethod(mb.GetType(), message, 1) != null) Messages.Send(mb, message, other);
        }

        // Enabled colliders on active objects of the loaded scenes, the front-most (highest z order last drawn) first by lowest z.
        internal static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Scenes.AllLiveObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.m_Components.OfType<Collider2D>()).Where(c => c.enabled && (queriesHitTriggers || !c.isTrigger));
        static bool Z(Collider2D c, float minDepth, float maxDepth) { var z = c.transform.position.z; return z >= minDepth && z <= maxDepth; }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            OverlapPointAll(point, layerMask, minDepth, maxDepth).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            Colliders(layerMask).Where(c => Z(c, minDepth, maxDepth) && c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();
        public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var r = Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
            // Also tested on bounding boxes, so a rotated or non-rectangular collider can be
            // reported where Unity would not, since Unity tests its shape against the area.
            return Colliders(layerMask).Where(c => Z(c, minDepth, maxDepth)).Where(c => { var bb = c.bounds; return bb.max.x >= r.xMin && bb.min.x <= r.xMax && bb.max.y >= r.yMin && bb.min.y <= r.yMax; }).ToArray();
        }
        static int Fill<T>(T[] found, T[] results) { int n = Math.Min(found.Length, results.Length); Array.Copy(found, results, n); return n; }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth).FirstOrDefault();
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var dir = direction.sqrMagnitude > 0 ? direction.normalized : Vector2.zero;
            float len = dir == Vector2.zero ? 0 : Math.Min(distance, 100000f);
            var end = origin + dir * len;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders(layerMask).Where(c => Z(c, minDepth, maxDepth)))
            {
                Vector2 a = c.transform.InverseTransformPoint(origin), b = c.transform.InverseTransformPoint(end);
                float t = len == 0 ? (c.ContainsLocal(a) ? 0 : -1) : c.Cast(a, b);
                if (t < 0) continue;
                var p = origin + (end - origin) * t;
                // The normal is always the reverse of the ray direction. Unity gives the surface
                // normal at the hit point and reverses the ray only when it starts inside a
                // collider.
                hits.Add(new RaycastHit2D { collider = c, point = p, distance = len * t, fraction = t, normal = -dir });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            Raycast(start, end - start, (end - start).magnitude, layerMask, minDepth, maxDepth);
    }
}
