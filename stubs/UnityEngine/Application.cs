// Stand-in for the Unity engine: Application, a standalone Windows player whose scenes the start registers; not Unity's code.
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7 }

    public static class Application
    {
        /// <summary>
        /// These are fixed answers: the stub always reports a standalone Windows player that is
        /// playing, never the editor or web player, whatever the host is.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool runInBackground { get; set; }
        public static int loadedLevel { get { return Engine.s_LoadedLevel; } }

        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        public static void LoadLevel(string name)
        {
            int index = Engine.SceneIndex(name);
            if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.RequestLoad(index);
        }

        public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.SceneIndex(levelName) >= 0; }
        public static float GetStreamProgressForLevel(string levelName) { return Engine.SceneIndex(levelName) >= 0 ? 1f : 0f; }

        public static void OpenURL(string url) { System.Console.Out.WriteLine("open URL " + url); }

        public static void Quit() { Engine.RequestQuit(); }
        public static void CancelQuit() { Engine.s_QuitCancelled = true; }
    }
}
