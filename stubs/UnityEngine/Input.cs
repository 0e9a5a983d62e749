// Stands in for Unity's Input: keys, mouse and touches fed by EngineHost, one frame at a time.
// As on a phone, the first touch also acts as mouse button 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly List<Touch> current = new List<Touch>();
        static readonly List<KeyValuePair<int, System.Action>> queue = new List<KeyValuePair<int, System.Action>>();
        static int lastQueuedFrame;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown[0] || mouseDown[1] || mouseDown[2]; } }
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return current.Count; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static Touch[] touches { get { return current.ToArray(); } }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); current.Clear(); queue.Clear();
            for (int i = 0; i < 3; i++) mouseHeld[i] = mouseDown[i] = mouseUp[i] = false;
            mousePosition = new Vector3(0, 0, 0);
            lastQueuedFrame = 0;
        }

        // Each event gets the next frame that holds no event yet; returns that frame.
        internal static int Queue(System.Action apply)
        {
            int frame = System.Math.Max(Time.frameCount + 1, lastQueuedFrame + 1);
            queue.Add(new KeyValuePair<int, System.Action>(frame, apply));
            return lastQueuedFrame = frame;
        }

        internal static void QueueAt(int frame, System.Action apply)
        {
            queue.Add(new KeyValuePair<int, System.Action>(frame, apply));
            lastQueuedFrame = System.Math.Max(lastQueuedFrame, frame);
        }

        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
            current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < current.Count; i++) { Touch t = current[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = new Vector2(0, 0); current[i] = t; }
            foreach (var e in queue.ToArray())
                if (e.Key <= Time.frameCount) { queue.Remove(e); e.Value(); }
        }

        internal static void Key(KeyCode key, bool press)
        {
            if (press) { if (held.Add(key)) down.Add(key); }
            else if (held.Remove(key)) up.Add(key);
        }

        internal static void Mouse(int button, bool? press, float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            if (press == true && !mouseHeld[button]) mouseHeld[button] = mouseDown[button] = true;
            if (press == false && mouseHeld[button]) { mouseHeld[button] = false; mouseUp[button] = true; }
        }

        internal static void TouchEvent(TouchPhase phase, float x, float y)
        {
            var pos = new Vector2(x, y);
            // Only finger 0 is ever tracked, and Began replaces it, so touchCount never exceeds
            // one, unlike Unity, which reports each finger on a multi-touch screen.
            int i = current.FindIndex(t => t.fingerId == 0);
            if (phase == TouchPhase.Began)
            {
                if (i >= 0) current.RemoveAt(i);
                current.Insert(0, new Touch { fingerId = 0, position = pos, phase = TouchPhase.Began });
            }
            else if (i >= 0)
            {
                Touch t = current[i];
                t.deltaPosition = new Vector2(pos.x - t.position.x, pos.y - t.position.y);
                t.position = pos;
                t.phase = phase;
                current[i] = t;
            }
            else return;
            Mouse(0, phase == TouchPhase.Began ? true : phase == TouchPhase.Moved ? (bool?)null : false, x, y);
        }
    }

    /// <summary>
    /// Carries only four of the properties of Unity's Touch; tapCount, deltaTime, pressure and the
    /// others that Unity offers are missing here.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    // The keys the game reads, with Unity's numbers.
    public enum KeyCode
    {
        None = 0, Escape = 27, Alpha3 = 51,
        A = 97, B = 98, C = 99, E = 101, F = 102, H = 104, I = 105, M = 109, N = 110, O = 111, P = 112, R = 114, S = 115, W = 119, Y = 121,
    }
}
