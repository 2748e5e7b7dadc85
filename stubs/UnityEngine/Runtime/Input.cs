// Stand-in for UnityEngine.Input: touches, mouse and keys fed frame by frame from EngineHost.Key/Touch/Drag.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        struct Step { public KeyCode key; public TouchPhase? phase; public Vector2 pos; }
        static readonly Queue<Step> s_Queue = new Queue<Step>();
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static bool s_MouseHeld, s_MouseDown, s_MouseUp;
        static Vector2 s_Mouse;

        internal static void Reset() { s_Queue.Clear(); s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Touches = new Touch[0]; s_MouseHeld = s_MouseDown = s_MouseUp = false; s_Mouse = Vector2.zero; }
        internal static void QueueKey(KeyCode k) => s_Queue.Enqueue(new Step { key = k });
        internal static void QueueTap(Vector2 p)
        {
            s_Queue.Enqueue(new Step { phase = TouchPhase.Began, pos = p });
            s_Queue.Enqueue(new Step { phase = TouchPhase.Ended, pos = p });
        }
        internal static void QueueDrag(Vector2 a, Vector2 b)
        {
            s_Queue.Enqueue(new Step { phase = TouchPhase.Began, pos = a });
            for (int i = 1; i <= 4; i++) s_Queue.Enqueue(new Step { phase = TouchPhase.Moved, pos = Vector2.Lerp(a, b, i / 4f) });
            s_Queue.Enqueue(new Step { phase = TouchPhase.Ended, pos = b });
        }

        /// <summary>
        /// Each frame takes at most one queued step, so a tap spans two frames and a drag six, and
        /// a key counts as held for that one frame only.
        /// </summary>
        internal static void NextFrame()
        {
            s_Up = s_Held; s_Held = new HashSet<KeyCode>(); s_Down = new HashSet<KeyCode>();
            s_MouseDown = s_MouseUp = false;
            s_Touches = new Touch[0];
            if (s_Queue.Count == 0) { if (s_MouseHeld) { s_MouseHeld = false; s_MouseUp = true; } return; }
            var st = s_Queue.Dequeue();
            if (st.key != KeyCode.None) { s_Held.Add(st.key); s_Down.Add(st.key); }
            if (st.phase is TouchPhase ph)
            {
                var delta = ph == TouchPhase.Began ? Vector2.zero : st.pos - s_Mouse;
                s_Touches = new[] { new Touch { fingerId = 0, position = st.pos, rawPosition = st.pos, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1, phase = ph, pressure = 1 } };
                s_Mouse = st.pos;
                if (ph == TouchPhase.Began) { s_MouseDown = true; s_MouseHeld = true; s_Held.Add(KeyCode.Mouse0); s_Down.Add(KeyCode.Mouse0); }
                else if (ph == TouchPhase.Ended) { s_MouseUp = true; s_MouseHeld = false; }
                else s_Held.Add(KeyCode.Mouse0);
            }
        }

        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Vector3 mousePosition => s_Mouse;
        /// <summary>
        /// Only button 0 exists here, driven by the single simulated touch.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key) && !s_Held.Contains(key);
        static KeyCode Parse(string n) => System.Enum.TryParse<KeyCode>(n.Replace(" ", ""), true, out var k) ? k : n == "escape" ? KeyCode.Escape : KeyCode.None;
        public static float GetAxisRaw(string axisName)
        {
            // Only these two axes, read from the arrow keys and WASD, give a value and any other
            // name gives 0, unlike Unity, which throws for an axis that is not set up.
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
            return 0;
        }
    }
}
