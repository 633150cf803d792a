// Stand-in for the Unity engine: Debug, the log, written to standard error; not Unity's code.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { System.Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { System.Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { System.Console.Error.WriteLine("Error: " + message); }
        public static void Break() { }
    }
}
