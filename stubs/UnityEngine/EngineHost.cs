// Stands in for the Unity player itself: settings, scene start, the frame loop, input feeding and a
// view of the live objects, for the start program and the tests. Not part of Unity's API.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        // ---- settings (read when used; change them before Reset/LoadScene) ----

        // The folder holding src/Resources and src/Scenes; by default the nearest such folder above this assembly.
        public static string DataRoot = FindDataRoot();
        // The PlayerPrefs file; null keeps PlayerPrefs in memory only (cleared by Reset).
        public static string PlayerPrefsPath;
        public static bool DebugBuild;
        public static int RandomSeed = 1;
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static NetworkReachability InternetReachability = NetworkReachability.NotReachable;
        public static int ScreenWidth = 640, ScreenHeight = 960;
        public static float ScreenDpi = 320;
        // Seconds per frame of the fixed frame clock.
        public static float FrameTime = 1f / 30f;
        // Debug lines and exceptions go to stdout (exception traces to stderr) when true.
        public static bool LogToConsole = true;

        // Debug.LogError lines and exceptions caught from game messages since the last Reset.
        public static readonly List<string> Errors = new List<string>();

        // True once Application.Quit has run its frame; Step then does nothing.
        public static bool IsQuitting { get { return Engine.quitting; } }

        static string FindDataRoot()
        {
            // The app's own folder first: test runners may shadow-copy the assembly elsewhere.
            foreach (string start in new[] { System.AppDomain.CurrentDomain.BaseDirectory, Path.GetDirectoryName(typeof(EngineHost).Assembly.Location) })
                for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir))
                    if (Directory.Exists(Path.Combine(Path.Combine(dir, "src"), "Resources"))) return dir;
            return null;
        }

        // A fresh, empty world: objects (OnDestroy not sent), time, input, loaded assets, level, screen
        // orientation, random sequence and errors. PlayerPrefs are saved and read again on next use.
        public static void Reset()
        {
            Engine.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Screen.Reset();
            Random.Reset();
            GUI.pressed = null;
            Errors.Clear();
        }

        // Loads <DataRoot>/src/Scenes/<name>.view now: objects not kept by DontDestroyOnLoad go, the new
        // ones wake (Awake/OnEnable); Start runs in the next Step. No OnLevelWasLoaded, as for the first scene.
        public static void LoadScene(string name) { Engine.LoadLevel(name, false); }

        // One frame: time, queued input, level loading, Start, Update, Invoke, coroutines, LateUpdate,
        // OnGUI, OnApplicationQuit (after Application.Quit), end-of-frame Destroy, PlayerPrefs save.
        public static void Step() { Engine.Step(); }

        // Runs up to n frames; stops early when the game quits. Returns the frames run.
        public static int RunFrames(int n)
        {
            int i = 0;
            for (; i < n && !IsQuitting; i++) Step();
            return i;
        }

        // Runs frames until the condition holds (checked before each frame) or maxFrames have run.
        public static bool RunUntil(System.Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !IsQuitting; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        // ---- input: each call below takes the next frame that holds no input event yet ----

        // Key down on one frame, up on the next.
        public static void PressKey(KeyCode key)
        {
            int f = Input.Queue(() => Input.Key(key, true));
            Input.QueueAt(f + 1, () => Input.Key(key, false));
        }
        public static void TouchBegin(float x, float y) { Input.Queue(() => Input.TouchEvent(TouchPhase.Began, x, y)); }
        public static void TouchMove(float x, float y) { Input.Queue(() => Input.TouchEvent(TouchPhase.Moved, x, y)); }
        public static void TouchEnd(float x, float y) { Input.Queue(() => Input.TouchEvent(TouchPhase.Ended, x, y)); }
        public static void MouseDown(float x, float y, int button = 0) { Input.Queue(() => Input.Mouse(button, true, x, y)); }
        public static void MouseUp(float x, float y, int button = 0) { Input.Queue(() => Input.Mouse(button, false, x, y)); }
        public static void MouseMove(float x, float y) { Input.Queue(() => Input.Mouse(0, null, x, y)); }

        // ---- messages ----

        // SendMessage with no receiver required (e.g. "OnPress" true/false, "OnClick", "OnDrag").
        public static void SendMessage(GameObject target, string method, object arg = null)
        {
            target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }

        // What NGUI sends on a tap: OnPress(true), OnPress(false), then OnClick.
        public static void Click(GameObject target)
        {
            SendMessage(target, "OnPress", true);
            SendMessage(target, "OnPress", false);
            SendMessage(target, "OnClick");
        }

        // A tap on the OnGUI button with this label, in the next frame's OnGUI pass.
        public static void PressGuiButton(string label) { GUI.pressed = label; }

        // The app goes to the background (true) or comes back (false): OnApplicationPause and OnApplicationFocus.
        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused, true);
            Engine.Broadcast("OnApplicationFocus", !paused, true);
        }

        // ---- the live world ----

        // Every live (not template, not destroyed) object, active or not, in creation order.
        public static GameObject[] Objects() { return Engine.objects.FindAll(g => !g.destroyed).ToArray(); }

        // The live objects that have no parent, in creation order.
        public static GameObject[] Roots() { return Engine.objects.FindAll(g => !g.destroyed && g.transform.parent == null).ToArray(); }
    }
}
