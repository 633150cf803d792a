// Stand-in for the Unity engine: Time, a fixed 1/30 s step per frame; not Unity's code.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get { return s_Time; } }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
    }
}
