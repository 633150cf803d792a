// Stand-in for the Unity engine: GUILayoutOption (a fixed width/height or expand flag for a GUILayout control); not Unity's code.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Kind { Width, Height, ExpandWidth, ExpandHeight }
        internal readonly Kind kind;
        internal readonly float value;

        internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
    }
}
