// Stand-in for BansheeGz BG Curve (BansheeGz.BGSpline.Components): BGCcMath, positions and tangents along the curve by distance (straight segments between points).
using BansheeGz.BGSpline.Components.COMMON;
using BansheeGz.BGSpline.Curve;
using UnityEngine;

namespace BansheeGz.BGSpline.Components
{
    public class BGCcMath : MonoBehaviour
    {
        BGCurve m_Curve;

        public BGCurve Curve => m_Curve != null ? m_Curve : (m_Curve = GetComponent<BGCurve>());

        public float GetDistance() => Curve != null ? BGPolylineMath.Length(Curve.WorldPolyline()) : 0f;

        public Vector3 CalcPositionByDistance(float distance) => CalcPositionAndTangentByDistance(distance, out _);

        public Vector3 CalcPositionByDistanceRatio(float ratio) => CalcPositionByDistance(Mathf.Clamp01(ratio) * GetDistance());

        public Vector3 CalcTangentByDistance(float distance)
        {
            CalcPositionAndTangentByDistance(distance, out var tangent);
            return tangent;
        }

        public Vector3 CalcPositionAndTangentByDistance(float distance, out Vector3 tangent)
        {
            if (Curve == null) { tangent = Vector3.zero; return transform.position; }
            return BGPolylineMath.PointAt(Curve.WorldPolyline(), distance, out tangent);
        }
    }
}
