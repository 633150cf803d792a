// Stand-in for the Unity engine: GUIStyleState (colour and background of one state of a GUIStyle); not Unity's code.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }

        public GUIStyleState() { textColor = Color.white; }
    }
}
