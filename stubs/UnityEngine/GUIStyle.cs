// Stand-in for the Unity engine: GUIStyle (a named look of GUI controls, found by name in the current GUI.skin); not Unity's code.
namespace UnityEngine
{
    public class GUIStyle
    {
        public string name { get; set; }
        public GUIStyleState normal { get; set; }
        public GUIStyleState active { get; set; }
        public RectOffset border { get; set; }
        public RectOffset padding { get; set; }
        public RectOffset margin { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }

        public static GUIStyle none { get { return new GUIStyle("none"); } }

        public GUIStyle() : this("") { }
        public GUIStyle(string name)
        {
            this.name = name ?? "";
            normal = new GUIStyleState(); active = new GUIStyleState();
            border = new RectOffset(); padding = new RectOffset(); margin = new RectOffset();
        }
        public GUIStyle(GUIStyle other) : this(other.name)
        {
            normal.textColor = other.normal.textColor; normal.background = other.normal.background;
            border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
        }

        /// <summary>Looks the style up by name in the current GUI.skin (unknown names give a default style).</summary>
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

        /// <summary>A plain height: 20 px a line, lines wrapped at 7 px a character.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0) return fixedHeight;
            return GUILayoutUtility.Lines(content, width - padding.horizontal) * GUILayoutUtility.LineHeight + padding.vertical;
        }

        public override string ToString() { return "GUIStyle '" + name + "'"; }
    }
}
