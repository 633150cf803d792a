// Stand-in for the Unity engine: Screen, a 1024x768 display with one resolution; not Unity's code.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        static int s_Width = 1024, s_Height = 768;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static bool fullScreen { get; set; }

        public static Resolution currentResolution
        {
            get { Resolution r = new Resolution(); r.width = s_Width; r.height = s_Height; r.refreshRate = 60; return r; }
        }

        public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

        /// <summary>
        /// Ignores preferredRefreshRate and resizes at once; Unity applies a resolution change only
        /// after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            s_Width = 1024;
            s_Height = 768;
            fullScreen = false;
        }
    }
}
