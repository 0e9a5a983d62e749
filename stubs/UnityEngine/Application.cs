// Stands in for Unity's Application and Screen: values come from EngineHost settings.
namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }

        // Ends the run at the end of this frame, after OnApplicationQuit.
        public static void Quit() { Engine.quitRequested = true; }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            var op = new AsyncOperation { level = levelName };
            Engine.levelLoads.Add(op);
            return op;
        }

        internal static void Reset() { loadedLevelName = ""; targetFrameRate = -1; }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Screen
    {
        static ScreenOrientation orientationValue = ScreenOrientation.Portrait;

        public static int width { get { return EngineHost.ScreenWidth; } }
        public static int height { get { return EngineHost.ScreenHeight; } }
        public static float dpi { get { return EngineHost.ScreenDpi; } }

        // Setting AutoRotation lets the device choose: it stays as it is (the device does not turn).
        public static ScreenOrientation orientation
        {
            get { return orientationValue; }
            set { if (value != ScreenOrientation.AutoRotation && value != ScreenOrientation.Unknown) orientationValue = value; }
        }

        internal static void Reset() { orientationValue = ScreenOrientation.Portrait; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
}
