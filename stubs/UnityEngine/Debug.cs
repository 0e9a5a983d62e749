// Stands in for Unity's Debug: one console line per message.
namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return EngineHost.DebugBuild; } }
        public static void Log(object message) { Emit(null, message, false); }
        public static void LogWarning(object message) { Emit("Warning", message, false); }
        public static void LogError(object message) { Emit("Error", message, true); }
        /// <summary>
        /// The context is ignored, whereas Unity uses it to link the message to that object.
        /// </summary>
        public static void LogError(object message, Object context) { Emit("Error", message, true); }

        internal static void Emit(string kind, object message, bool error)
        {
            string text = (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " \\n ");
            if (kind != null) text = kind + ": " + text;
            if (error) EngineHost.Errors.Add(text);
            if (EngineHost.LogToConsole) System.Console.Out.WriteLine(text);
        }
    }
}
