using UnityEngine;

namespace Vellaro.Utilities
{
    public static class MathUtils
    {
        public static int RandomRange(int min, int max)
        {
            if (min == max)
                return min;

            // Unity's int Range excludes max; +1 makes it inclusive, so (1,3) returns 1, 2 or 3.
            return UnityEngine.Random.Range(min, max + 1);
        }

        public static float AngleBetweenVector2(Vector2 v1, Vector2 v2)
        {
            Vector2 v2_v1 = v2 - v1; // the result should be (x, from -90 to 90)
            float sign = (v2.y < v1.y) ? -1.0f : 1.0f; // results (from -90 to -180 and 90 to 180)
            // Angle of v1→v2 from +x in degrees, negative when v2 is lower. (0,0)→(0,-1) gives
            // -90.
            return Vector2.Angle(Vector2.right, v2_v1) * sign; // WHOLA! now we get angle from -180 to 180
        }
    }
}
