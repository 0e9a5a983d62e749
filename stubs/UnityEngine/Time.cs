// Stands in for Unity's Time: a fixed frame clock (EngineHost.FrameTime per frame), so runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get { return time; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = EngineHost.FrameTime;
            time = (float)(frameCount * (double)EngineHost.FrameTime);
        }

        internal static void Reset() { frameCount = 0; time = 0; deltaTime = EngineHost.FrameTime; }
    }
}
