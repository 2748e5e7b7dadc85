// Stand-in for BansheeGz BG Curve (BansheeGz.BGSpline.Curve): a curve component holding its control points, open or closed.
using System.Collections.Generic;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    public class BGCurve : MonoBehaviour
    {
        [SerializeField] List<BGCurvePoint> points = new List<BGCurvePoint>();
        public bool Closed;

        public int PointsCount => points.Count;
        public BGCurvePoint[] Points => points.ToArray();
        public BGCurvePoint this[int index] => points[index];

        public BGCurvePoint AddPoint(BGCurvePoint point)
        {
            point.Curve = this;
            points.Add(point);
            return point;
        }

        public void Delete(int index) => points.RemoveAt(index);
        public void Clear() => points.Clear();

        // Point positions in world space, the closing segment's start repeated at the end when closed.
        public List<Vector3> WorldPolyline()
        {
            var list = new List<Vector3>(points.Count + 1);
            foreach (var p in points) list.Add(transform.TransformPoint(p.PositionLocal));
            if (Closed && points.Count > 1) list.Add(list[0]);
            return list;
        }
    }

    [System.Serializable]
    public class BGCurvePoint
    {
        public Vector3 PositionLocal;
        [System.NonSerialized] internal BGCurve Curve;

        public BGCurvePoint() { }
        public BGCurvePoint(BGCurve curve, Vector3 positionLocal) { Curve = curve; PositionLocal = positionLocal; }

        public Vector3 PositionWorld
        {
            get => Curve != null ? Curve.transform.TransformPoint(PositionLocal) : PositionLocal;
            set => PositionLocal = Curve != null ? Curve.transform.InverseTransformPoint(value) : value;
        }
    }
}
