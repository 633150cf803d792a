// Stand-in for the Unity engine: GUISkin (the set of GUIStyles used by GUI controls, looked up by name); not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : Object
    {
        public GUIStyle box { get; set; }
        public GUIStyle label { get; set; }
        public GUIStyle textField { get; set; }
        public GUIStyle button { get; set; }
        public GUIStyle toggle { get; set; }
        public GUIStyle window { get; set; }
        public GUIStyle[] customStyles { get; set; }

        private readonly Dictionary<string, GUIStyle> made = new Dictionary<string, GUIStyle>(System.StringComparer.OrdinalIgnoreCase);

        public GUISkin()
        {
            name = "GUISkin";
            box = Make("box", 4, 4, 4, 4);
            label = Make("label", 0, 0, 0, 0);
            textField = Make("textfield", 3, 3, 3, 3);
            button = Make("button", 6, 6, 3, 3);
            toggle = Make("toggle", 15, 0, 3, 0);
            window = Make("window", 6, 6, 20, 6);
            customStyles = new GUIStyle[6];
            for (int i = 0; i < customStyles.Length; i++) customStyles[i] = Make("custom" + i, 0, 0, 0, 0);
        }

        private static GUIStyle Make(string n, int l, int r, int t, int b)
        {
            GUIStyle s = new GUIStyle(n);
            s.padding = new RectOffset(l, r, t, b);
            return s;
        }

        private IEnumerable<GUIStyle> All()
        {
            yield return box; yield return label; yield return textField; yield return button;
            yield return toggle; yield return window;
            if (customStyles != null) foreach (GUIStyle s in customStyles) yield return s;
        }

        /// <summary>The style of that name (case-insensitive); an unknown name gives a default style of that name, kept in the skin.</summary>
        public GUIStyle FindStyle(string styleName)
        {
            if (styleName == null) styleName = "";
            foreach (GUIStyle s in All())
                if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
            GUIStyle m;
            // An unknown name makes a new default style here and keeps it for later lookups, where
            // Unity's FindStyle gives null.
            if (!made.TryGetValue(styleName, out m)) { m = new GUIStyle(styleName); made[styleName] = m; }
            return m;
        }

        public GUIStyle GetStyle(string styleName) { return FindStyle(styleName); }
    }
}
