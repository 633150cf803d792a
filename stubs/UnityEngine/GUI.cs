// Stand-in for the Unity engine: GUI (immediate-mode controls, recorded as text; runs the OnGUI passes of a frame); not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin s_Skin, s_DefaultSkin;
        public static GUISkin skin { get { return s_Skin ?? (s_Skin = DefaultSkin); } set { s_Skin = value ?? DefaultSkin; } }
        /// <summary>
        /// Only stored here: the recorded controls carry no colour, whereas Unity tints what it
        /// draws with GUI.color.
        /// </summary>
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }

        internal static GUISkin DefaultSkin { get { return s_DefaultSkin ?? (s_DefaultSkin = new GUISkin()); } }

        // Frame state: the records of the last Repaint, the pending click/text, and what was drawn last frame.
        private static List<GUIControlRecord> s_Recording;
        internal static List<GUIControlRecord> s_LastFrame = new List<GUIControlRecord>();
        internal static string s_ClickText, s_HotText, s_PendingText;
        private static HashSet<MonoBehaviour> s_Drawn = new HashSet<MonoBehaviour>();
        private static readonly Dictionary<MonoBehaviour, int> s_Depths = new Dictionary<MonoBehaviour, int>();

        // Per OnGUI call: offset of the current group/area in screen coordinates.
        private static Vector2 s_Offset;
        private static readonly Stack<Vector2> s_Groups = new Stack<Vector2>();

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void Reset()
        {
            s_Skin = null; s_DefaultSkin = null; s_Recording = null; s_LastFrame = new List<GUIControlRecord>();
            s_ClickText = s_HotText = s_PendingText = null; s_Drawn = new HashSet<MonoBehaviour>(); s_Depths.Clear();
            s_Groups.Clear(); s_Offset = new Vector2(0, 0); GUILayoutUtility.Reset();
            Event.current = new Event(EventType.Repaint);
        }

        /// <summary>The OnGUI passes of a frame: Layout, then Repaint (recorded). Input events were dispatched by Input.BeginFrame.</summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void RunFrame()
        {
            List<MonoBehaviour> all = Engine.Behaviours("OnGUI");
            List<MonoBehaviour> order = all.OrderByDescending(Depth).ToList();
            Pass(new Event(EventType.Layout), order);
            s_Recording = new List<GUIControlRecord>();
            Pass(new Event(EventType.Repaint), order);
            s_LastFrame = s_Recording;
            s_Recording = null;
            s_Drawn = new HashSet<MonoBehaviour>(all);
            foreach (MonoBehaviour gone in s_Depths.Keys.Where(b => !s_Drawn.Contains(b)).ToList()) s_Depths.Remove(gone);
            GUILayoutUtility.Forget(b => !s_Drawn.Contains((MonoBehaviour)b));
        }

        /// <summary>One input event: a Layout pass and the event pass, topmost (lowest depth) first, over what was drawn last frame.</summary>
        internal static void Dispatch(Event e)
        {
            EventType type = e.type;
            List<MonoBehaviour> order = Engine.Behaviours("OnGUI").Where(s_Drawn.Contains).OrderBy(Depth).ToList();
            Pass(new Event(EventType.Layout), order);
            Pass(e, order);
            if (type == EventType.MouseDown) s_ClickText = null;
            if (type == EventType.MouseUp) s_HotText = null;
        }

        /// <summary>True when a behaviour drawn in the last frame is gone since (a level load or destroy at the end of that frame).</summary>
        internal static bool Stale { get { return s_Drawn.Any(b => b == null || !b.enabled || !b.gameObject.active); } }

        private static int Depth(MonoBehaviour b) { int d; return s_Depths.TryGetValue(b, out d) ? d : 0; }

        private static void Pass(Event ev, List<MonoBehaviour> order)
        {
            foreach (MonoBehaviour b in order)
            {
                if (b == null || !b.enabled || !b.gameObject.active) continue;
                s_Skin = null; color = Color.white; enabled = true; depth = 0; changed = false;
                s_Groups.Clear(); s_Offset = new Vector2(0, 0);
                ev.mousePosition = Input.GUIMouse; ev.shift = Input.Shift; ev.alt = Input.Alt; ev.control = Input.Control;
                Event.current = ev;
                GUILayoutUtility.BeginCall(b, ev.type == EventType.Layout);
                Engine.Call(b, "OnGUI");
                GUILayoutUtility.EndCall();
                if (ev.type == EventType.Repaint) s_Depths[b] = depth;
            }
            ev.mousePosition = Input.GUIMouse;
            s_Groups.Clear(); s_Offset = new Vector2(0, 0);
            Event.current = ev;
        }

        internal static void PushGroup(Rect r)
        {
            s_Groups.Push(s_Offset);
            s_Offset = new Vector2(s_Offset.x + r.xMin, s_Offset.y + r.yMin);
            Event.current.mousePosition = new Vector2(Event.current.mousePosition.x - r.xMin, Event.current.mousePosition.y - r.yMin);
        }

        internal static void PopGroup()
        {
            if (s_Groups.Count == 0) return;
            Vector2 back = s_Groups.Pop();
            Event.current.mousePosition = new Vector2(Event.current.mousePosition.x + s_Offset.x - back.x, Event.current.mousePosition.y + s_Offset.y - back.y);
            s_Offset = back;
        }

        internal static string TextOf(GUIContent c)
        {
            if (c == null) return "";
            if (!string.IsNullOrEmpty(c.text)) return c.text;
            return c.image != null ? (c.image.name ?? "") : "";
        }

        /// <summary>Records a control drawn in the Repaint pass (labels and boxes only when they show something).</summary>
        internal static void Record(string kind, GUIContent c, Rect r, bool on, GUIStyle style)
        {
            if (s_Recording == null || Event.current.type != EventType.Repaint) return;
            string text = TextOf(c);
            bool imageOnly = c != null && string.IsNullOrEmpty(c.text) && c.image != null;
            if (kind == "label" || kind == "box")
            {
                if (text == "") return;
                if (imageOnly) kind = "image";
            }
            s_Recording.Add(new GUIControlRecord(kind, text, new Rect(r.xMin + s_Offset.x, r.yMin + s_Offset.y, r.width, r.height), on, style != null ? style.name : ""));
        }

        /// <summary>Click handling: a MouseDown makes the control with the clicked text (or, for a plain press, under the mouse) hot; the MouseUp fires the hot one.</summary>
        internal static bool Press(Rect r, string text)
        {
            Event ev = Event.current;
            if (!enabled) return false;
            if (ev.type == EventType.MouseDown && ev.button == 0)
            {
                // Controls are told apart by their text here, not by a control ID. The MouseUp
                // branch below fires the first control with the hot text, whether or not the mouse
                // is still over it. Unity's GUI.Button fires only for the control it pressed, and
                // only if the release is inside that control's rect.
                bool hit = s_ClickText != null ? text == s_ClickText : r.Contains(ev.mousePosition);
                if (hit) { s_HotText = text; ev.Use(); }
            }
            else if (ev.type == EventType.MouseUp && ev.button == 0 && s_HotText != null && text == s_HotText)
            {
                s_HotText = null; ev.Use(); changed = true;
                return true;
            }
            return false;
        }

        private static GUIContent C(string text) { return new GUIContent(text); }

        public static void Label(Rect position, string text, GUIStyle style) { Label(position, C(text), style); }
        public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("label", content, position, false, style); }

        public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("box", content, position, false, style); }

        public static bool Button(Rect position, string text) { return Button(position, C(text), skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, C(text), style); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Record("button", content, position, false, style);
            return Press(position, TextOf(content));
        }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            Record("toggle", content, position, value, style);
            return Press(position, TextOf(content)) ? !value : value;
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            // The pending text goes to the first enabled text field drawn in the pass, with no
            // keyboard focus involved, unlike Unity, where typing edits only the field that has
            // focus.
            if (s_PendingText != null && enabled)
            {
                text = s_PendingText;
                if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
                s_PendingText = null; changed = true;
            }
            Record("field", C(text ?? ""), position, false, style);
            return text;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            return SelectionGrid(position, selected, (texts ?? new string[0]).Select(t => C(t)).ToArray(), xCount, style);
        }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount, GUIStyle style)
        {
            if (content == null || content.Length == 0) return selected;
            int cols = System.Math.Max(1, xCount), rows = (content.Length + cols - 1) / cols;
            float w = position.width / cols, h = position.height / rows;
            int result = selected;
            for (int i = 0; i < content.Length; i++)
            {
                Rect cell = new Rect(position.xMin + (i % cols) * w, position.yMin + (i / cols) * h, w, h);
                Record("grid", content[i], cell, i == selected, style);
                if (Press(cell, TextOf(content[i]))) result = i;
            }
            return result;
        }

        public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
        public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, GUIContent.none, style); }
        public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, C(text), style); }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
        {
            Record("box", content, position, false, style);
            // This only shifts coordinates, and controls outside the group are still recorded,
            // whereas Unity clips what is drawn inside a group to the group's rect.
            PushGroup(position);
        }
        public static void EndGroup() { PopGroup(); }
    }
}
