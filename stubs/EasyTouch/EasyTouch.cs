// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): tap, double tap and long tap gestures read from UnityEngine.Input, picking 2D colliders.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public Vector2 startPosition;
        public float actionTime;
        public GameObject pickedObject;
    }

    /// <summary>Turns the pointer (touch or mouse, finger 0) into gestures and raises the static On_xxx events.</summary>
    public class EasyTouch : MonoBehaviour
    {
        public enum DoubleTapDetection { BySystem, ByTime }
        public delegate void TouchHandler(Gesture gesture);

        public static event TouchHandler On_SimpleTap;
        public static event TouchHandler On_DoubleTap;
        public static event TouchHandler On_LongTapStart;
        public static event TouchHandler On_LongTapEnd;

        public bool enable2D;
        public LayerMask pickableLayers2D = 1;
        public DoubleTapDetection doubleTapDetection = DoubleTapDetection.BySystem;
        public float StationaryTolerance = 15f;
        public float doubleTapTime = 0.3f;
        public float longTapTime = 1f;

        bool pressed, moved, longTapStarted;
        float pressTime, lastTapTime;
        Vector2 startPosition;
        GameObject pressedObject;
        Gesture pendingTap;

        void Update()
        {
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                pressed = true; moved = false; longTapStarted = false;
                pressTime = Time.time; startPosition = pos;
                pressedObject = Pick(pos);
            }
            else if (pressed && Input.GetMouseButton(0))
            {
                if (Vector2.Distance(pos, startPosition) > StationaryTolerance) moved = true;
                if (!moved && !longTapStarted && Time.time - pressTime >= longTapTime)
                {
                    longTapStarted = true;
                    On_LongTapStart?.Invoke(Make(pos));
                }
            }
            else if (pressed && Input.GetMouseButtonUp(0))
            {
                pressed = false;
                if (longTapStarted) On_LongTapEnd?.Invoke(Make(pos));
                else if (!moved) Tap(Make(pos));
            }

            if (pendingTap != null && Time.time - lastTapTime > doubleTapTime)
            {
                var tap = pendingTap;
                pendingTap = null;
                On_SimpleTap?.Invoke(tap);
            }
        }

        void Tap(Gesture gesture)
        {
            // With BySystem, this stub raises On_SimpleTap at once and never raises On_DoubleTap.
            // Real EasyTouch takes the double tap from the system's tap count in that mode.
            if (doubleTapDetection == DoubleTapDetection.BySystem) { On_SimpleTap?.Invoke(gesture); return; }
            if (pendingTap != null && Time.time - lastTapTime <= doubleTapTime)
            {
                pendingTap = null;
                On_DoubleTap?.Invoke(gesture);
                return;
            }
            pendingTap = gesture;
            lastTapTime = Time.time;
        }

        Gesture Make(Vector2 pos) => new Gesture
        {
            position = pos, startPosition = startPosition, actionTime = Time.time - pressTime, pickedObject = pressedObject
        };

        GameObject Pick(Vector2 screenPos)
        {
            var cam = Camera.main;
            if (!enable2D || cam == null) return null;
            var hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(screenPos), pickableLayers2D);
            return hit != null ? hit.gameObject : null;
        }
    }
}
