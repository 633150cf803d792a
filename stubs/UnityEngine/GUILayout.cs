// Stand-in for the Unity engine: GUILayout (automatically laid out GUI controls, areas and groups); not Unity's code.
namespace UnityEngine
{
    public static class GUILayout
    {
        private static GUIContent C(string text) { return new GUIContent(text); }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }

        public static void Label(string text, params GUILayoutOption[] options) { Label(C(text), GUI.skin.label, options); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(C(text), style, options); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { Label(content, GUI.skin.label, options); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Label(GUILayoutUtility.Control("label", content, style, options), content, style);
        }

        public static bool Button(string text, params GUILayoutOption[] options) { return Button(C(text), GUI.skin.button, options); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, GUI.skin.button, options); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Button(GUILayoutUtility.Control("button", content, style, options), content, style);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, C(text), GUI.skin.toggle, options); }
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Toggle(GUILayoutUtility.Control("toggle", content, style, options), value, content, style);
        }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            Rect r = GUILayoutUtility.Control("field", C(text ?? ""), GUI.skin.textField, options);
            return GUI.TextField(r, text, maxLength, GUI.skin.textField);
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent[] content = new GUIContent[texts == null ? 0 : texts.Length];
            for (int i = 0; i < content.Length; i++) content[i] = C(texts[i]);
            return SelectionGrid(selected, content, xCount, style, options);
        }
        public static int SelectionGrid(int selected, GUIContent[] content, int xCount, GUIStyle style, params GUILayoutOption[] options)
        {
            int n = content == null ? 0 : content.Length, cols = System.Math.Max(1, xCount), rows = System.Math.Max(1, (n + cols - 1) / cols);
            float w = 0, h = 0;
            for (int i = 0; i < n; i++)
            {
                Vector2 s = GUILayoutUtility.NaturalSize("button", content[i], style);
                w = System.Math.Max(w, s.x); h = System.Math.Max(h, s.y);
            }
            Rect r = GUILayoutUtility.Leaf(w * cols, System.Math.Max(h, 24) * rows, style == null || style.fixedWidth <= 0, options);
            return GUI.SelectionGrid(r, selected, content, xCount, style);
        }

        public static void FlexibleSpace() { GUILayoutUtility.Leaf(0, 0, false, null, flex: true); }
        public static void Space(float pixels) { GUILayoutUtility.Leaf(pixels, pixels, false, null, space: true); }

        public static void BeginHorizontal(params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, null, options); }
        public static void EndHorizontal() { GUILayoutUtility.EndGroup(); }
        public static void BeginVertical(params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, null, options); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, style, options); }
        public static void EndVertical() { GUILayoutUtility.EndGroup(); }

        /// <summary>A scroll view just lays out its content; the scroll position comes back unchanged.</summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            // Nothing is clipped and no scrollbars are laid out, whereas Unity clips the content
            // to the view and adds scrollbars when it does not fit.
            GUILayoutUtility.BeginGroup(false, null, options, scroll: true);
            return scrollPosition;
        }
        public static void EndScrollView() { GUILayoutUtility.EndGroup(); }

        public static void BeginArea(Rect screenRect, string text) { BeginArea(screenRect, C(text), GUIStyle.none); }
        public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect, GUIContent.none, style); }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { BeginArea(screenRect, C(text), style); }
        public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
        {
            GUI.Record("box", content, screenRect, false, style);
            GUI.PushGroup(screenRect);
            GUILayoutUtility.BeginArea(screenRect, style);
        }
        public static void EndArea()
        {
            GUILayoutUtility.EndArea();
            GUI.PopGroup();
        }
    }
}
