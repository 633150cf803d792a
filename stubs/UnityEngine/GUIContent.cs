// Stand-in for the Unity engine: GUIContent (text and image of a GUI control); not Unity's code.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }

        /// <summary>
        /// This stub builds a new instance on each get, unlike Unity's single shared static field.
        /// </summary>
        public static GUIContent none { get { return new GUIContent(""); } }

        public GUIContent() : this("", null, "") { }
        public GUIContent(string text) : this(text, null, "") { }
        public GUIContent(Texture image) : this("", image, "") { }
        public GUIContent(string text, Texture image) : this(text, image, "") { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
        public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }
    }
}
