// Stand-in for the Unity engine: Random, the engine's random numbers (seedable); not Unity's code.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();
        static int s_Seed;

        public static int seed { get { return s_Seed; } set { s_Seed = value; s_Random = new System.Random(value); } }

        /// <summary>
        /// NextDouble is always below 1, so this never returns max, while Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }

        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
