// Stand-in for the Unity engine: GUILayoutOption (a fixed width or height for a GUILayout control); not Unity's code.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Kind { Width, Height }
        internal readonly Kind kind;
        internal readonly float value;

        internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
    }
}
