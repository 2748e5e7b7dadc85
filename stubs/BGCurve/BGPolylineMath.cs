// Stand-in for BansheeGz BG Curve (BansheeGz.BGSpline.Components.COMMON): the shared polyline math behind BGCcMath (length, point and direction at a distance).
using System.Collections.Generic;
using UnityEngine;

namespace BansheeGz.BGSpline.Components.COMMON
{
    public static class BGPolylineMath
    {
        public static float Length(IList<Vector3> points)
        {
            float sum = 0f;
            for (int i = 1; i < points.Count; i++) sum += Vector3.Distance(points[i - 1], points[i]);
            return sum;
        }

        // The point at the given distance from the first point (clamped to the ends), with the unit direction of its segment.
        public static Vector3 PointAt(IList<Vector3> points, float distance, out Vector3 tangent)
        {
            tangent = Vector3.zero;
            if (points.Count == 0) return Vector3.zero;
            if (points.Count == 1) return points[0];
            if (distance < 0f) distance = 0f;
            for (int i = 1; i < points.Count; i++)
            {
                Vector3 a = points[i - 1], b = points[i];
                float seg = Vector3.Distance(a, b);
                if (seg <= 0f) continue;
                tangent = (b - a) / seg;
                if (distance <= seg || i == points.Count - 1) return Vector3.Lerp(a, b, distance / seg);
                distance -= seg;
            }
            return points[points.Count - 1];
        }
    }
}
