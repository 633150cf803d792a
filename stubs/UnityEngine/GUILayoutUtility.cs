// Stand-in for the Unity engine: GUILayoutUtility (GetRect, and the plain two-pass layout behind GUILayout); not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUILayoutUtility
    {
        /// <summary>
        /// Controls here are always 2 px apart, whatever their styles' margins; Unity spaces
        /// laid-out controls by the margins of their styles.
        /// </summary>
        internal const float LineHeight = 20f, CharWidth = 7f, Spacing = 2f;

        // One layout entry: a control, a space, or a group (area, horizontal, vertical, scroll view).
        private sealed class Entry
        {
            public bool group, horizontal, flexW, flexH, expW, expH, fixW, fixH, scroll;
            public float w, h;
            public RectOffset pad = new RectOffset();
            public List<Entry> kids = new List<Entry>();
            public int next;
            public Rect rect;
        }

        private sealed class Tree { public List<Entry> areas = new List<Entry>(); public Entry root; }

        // The Layout pass of each behaviour builds a tree; the next pass of that behaviour takes its rects from it.
        private static readonly Dictionary<object, Tree> s_Trees = new Dictionary<object, Tree>();
        private static Tree s_Tree = new Tree();
        private static bool s_Layout;
        private static int s_AreaIndex;
        private static readonly List<Entry> s_Stack = new List<Entry>();
        private static readonly Stack<int> s_AreaMarks = new Stack<int>();

        internal static void Reset() { s_Trees.Clear(); s_Tree = new Tree(); s_Stack.Clear(); s_AreaMarks.Clear(); }

        internal static void Forget(System.Predicate<object> gone)
        {
            foreach (object o in new List<object>(s_Trees.Keys)) if (gone(o)) s_Trees.Remove(o);
        }

        internal static void BeginCall(object owner, bool layout)
        {
            s_Layout = layout; s_AreaIndex = 0; s_Stack.Clear(); s_AreaMarks.Clear();
            if (layout) s_Trees[owner] = new Tree();
            if (!s_Trees.TryGetValue(owner, out s_Tree)) s_Tree = new Tree();
        }

        internal static void EndCall()
        {
            if (s_Layout && s_Tree.root != null) Arrange(s_Tree.root, s_Tree.root.rect);
            s_Stack.Clear(); s_AreaMarks.Clear();
        }

        public static Rect GetRect(GUIContent content, GUIStyle style) { return GetRect(content, style, null); }
        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            // Sized as a label by the fixed character and line metrics of NaturalSize, whereas
            // Unity measures the content with the style's CalcSize.
            return Control("label", content, style, options);
        }
        /// <summary>
        /// The style is ignored and the rect never stretches, whereas Unity takes the entry's
        /// margins and stretching from the given style.
        /// </summary>
        public static Rect GetRect(float width, float height, GUIStyle style) { return Leaf(width, height, false, options: null); }

        internal static int Lines(GUIContent content, float width)
        {
            string text = content != null ? (content.text ?? "") : "";
            int lines = 0;
            foreach (string line in text.Replace("\r", "").Split('\n'))
                lines += width > CharWidth ? System.Math.Max(1, (int)System.Math.Ceiling(line.Length * CharWidth / width)) : 1;
            return lines;
        }

        /// <summary>Plain sizes: 7 px a character, 20 px a line; buttons and boxes 24 px high, fields 22; images their own size.</summary>
        internal static Vector2 NaturalSize(string kind, GUIContent c, GUIStyle s)
        {
            float w, h;
            if (c != null && string.IsNullOrEmpty(c.text) && c.image != null)
            {
                w = c.image.width > 0 ? c.image.width : 32; h = c.image.height > 0 ? c.image.height : 32;
            }
            else
            {
                string[] lines = (c != null ? c.text ?? "" : "").Replace("\r", "").Split('\n');
                int longest = 0;
                foreach (string l in lines) longest = System.Math.Max(longest, l.Length);
                w = longest * CharWidth + 8; h = lines.Length * LineHeight;
            }
            if (kind == "button" || kind == "box") h = System.Math.Max(h + 4, 24);
            else if (kind == "toggle") { w += 20; h = System.Math.Max(h, 20); }
            else if (kind == "field") { w = System.Math.Max(w, 60); h = 22; }
            if (s != null)
            {
                w += s.padding.horizontal;
                if (s.fixedWidth > 0) w = s.fixedWidth;
                if (s.fixedHeight > 0) h = s.fixedHeight;
            }
            return new Vector2(w, h);
        }

        internal static Rect Control(string kind, GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            Vector2 size = NaturalSize(kind, content, style);
            return Leaf(size.x, size.y, style == null || style.fixedWidth <= 0, options);
        }

        private static Entry Current()
        {
            if (s_Stack.Count == 0)
            {
                if (s_Tree.root == null)
                {
                    s_Tree.root = new Entry { group = true, rect = new Rect(0, 0, Screen.width, Screen.height) };
                }
                s_Stack.Add(s_Tree.root);
            }
            return s_Stack[s_Stack.Count - 1];
        }

        private static void Apply(Entry e, GUILayoutOption[] options)
        {
            if (options == null) return;
            foreach (GUILayoutOption o in options)
            {
                if (o == null) continue;
                switch (o.kind)
                {
                    case GUILayoutOption.Kind.Width: e.w = o.value; e.fixW = true; e.expW = false; break;
                    case GUILayoutOption.Kind.Height: e.h = o.value; e.fixH = true; e.expH = false; break;
                }
            }
        }

        /// <summary>The next entry of a group in a non-Layout pass; when the code draws more than it laid out, a new one after the last.</summary>
        private static Entry Next(Entry parent, bool group, float w, float h)
        {
            // When a pass asks for more controls than its Layout pass made, Unity throws an
            // ArgumentException; this stub appends a new entry instead.
            if (parent.next < parent.kids.Count) return parent.kids[parent.next++];
            Rect r;
            if (parent.kids.Count == 0) r = new Rect(parent.rect.xMin + parent.pad.left, parent.rect.yMin + parent.pad.top, w, h);
            else
            {
                Rect l = parent.kids[parent.kids.Count - 1].rect;
                r = parent.horizontal ? new Rect(l.xMax + Spacing, l.yMin, w, h) : new Rect(l.xMin, l.yMax + Spacing, w, h);
            }
            Entry e = new Entry { group = group, rect = r, w = w, h = h };
            parent.kids.Add(e); parent.next = parent.kids.Count;
            return e;
        }

        internal static Rect Leaf(float w, float h, bool expW, GUILayoutOption[] options, bool flex = false, bool space = false)
        {
            Entry parent = Current();
            if (space) { if (parent.horizontal) h = 0; else w = 0; }
            if (!s_Layout) return Next(parent, false, w, h).rect;
            Entry e = new Entry { w = w, h = h, expW = expW };
            if (flex) { e.flexW = e.expW = parent.horizontal; e.flexH = e.expH = !parent.horizontal; }
            Apply(e, options);
            parent.kids.Add(e);
            return new Rect(0, 0, e.w, e.h);
        }

        internal static void BeginGroup(bool horizontal, GUIStyle style, GUILayoutOption[] options, bool scroll = false)
        {
            Entry parent = Current();
            Entry e;
            if (s_Layout)
            {
                e = new Entry { group = true, horizontal = horizontal, scroll = scroll };
                if (style != null) e.pad = style.padding;
                Apply(e, options);
                parent.kids.Add(e);
            }
            else e = Next(parent, true, 0, 0);
            s_Stack.Add(e);
        }

        internal static void EndGroup()
        {
            int floor = s_AreaMarks.Count > 0 ? s_AreaMarks.Peek() + 1 : (s_Stack.Count > 0 && s_Stack[0] == s_Tree.root ? 1 : 0);
            // An End call with nothing left to close is silently ignored here, whereas Unity logs
            // an error for an EndLayoutGroup without a matching Begin.
            if (s_Stack.Count > floor) s_Stack.RemoveAt(s_Stack.Count - 1);
        }

        /// <summary>An area is a layout root of its own: its content is laid out inside (0,0,width,height) of the area.</summary>
        internal static void BeginArea(Rect screenRect, GUIStyle style)
        {
            s_AreaMarks.Push(s_Stack.Count);
            Entry e;
            if (s_Layout)
            {
                e = new Entry { group = true, rect = new Rect(0, 0, screenRect.width, screenRect.height) };
                if (style != null) e.pad = style.padding;
                s_Tree.areas.Add(e);
            }
            else if (s_AreaIndex < s_Tree.areas.Count) e = s_Tree.areas[s_AreaIndex];
            else e = new Entry { group = true, rect = new Rect(0, 0, screenRect.width, screenRect.height) };
            s_AreaIndex++;
            s_Stack.Add(e);
        }

        internal static void EndArea()
        {
            if (s_AreaMarks.Count == 0) return;
            int mark = s_AreaMarks.Pop();
            if (mark >= s_Stack.Count) return;
            Entry root = s_Stack[mark];
            s_Stack.RemoveRange(mark, s_Stack.Count - mark);
            if (s_Layout) Arrange(root, root.rect);
        }

        private static void Measure(Entry g)
        {
            float w = 0, h = 0;
            bool flexW = g.scroll, flexH = g.scroll, expH = g.scroll;
            foreach (Entry k in g.kids)
            {
                if (k.group) Measure(k);
                if (g.horizontal) { w += k.w; h = System.Math.Max(h, k.h); } else { w = System.Math.Max(w, k.w); h += k.h; }
                flexW |= k.flexW; flexH |= k.flexH; expH |= k.expH;
            }
            float gaps = g.kids.Count > 1 ? Spacing * (g.kids.Count - 1) : 0;
            if (g.horizontal) w += gaps; else h += gaps;
            if (!g.fixW) { g.w = w + g.pad.horizontal; g.flexW = flexW; g.expW = true; }
            if (!g.fixH) { g.h = h + g.pad.vertical; g.flexH = flexH; g.expH = expH; }
        }

        /// <summary>Places the entries of a group in rect r: extra room along the group goes to flexible spaces, else to stretching controls.</summary>
        private static void Arrange(Entry g, Rect r)
        {
            Measure(g);
            Place(g, r);
        }

        private static void Place(Entry g, Rect r)
        {
            g.rect = r;
            int n = g.kids.Count;
            if (n == 0) return;
            Rect inner = new Rect(r.xMin + g.pad.left, r.yMin + g.pad.top, System.Math.Max(0, r.width - g.pad.horizontal), System.Math.Max(0, r.height - g.pad.vertical));
            float total = Spacing * (n - 1);
            int flex = 0, exp = 0;
            foreach (Entry k in g.kids)
            {
                total += g.horizontal ? k.w : k.h;
                if (g.horizontal ? k.flexW : k.flexH) flex++;
                if (g.horizontal ? k.expW : k.expH) exp++;
            }
            float extra = (g.horizontal ? inner.width : inner.height) - total;
            float pos = g.horizontal ? inner.xMin : inner.yMin;
            foreach (Entry k in g.kids)
            {
                float share = 0;
                if (extra > 0)
                {
                    if (flex > 0) { if (g.horizontal ? k.flexW : k.flexH) share = extra / flex; }
                    else if (exp > 0 && (g.horizontal ? k.expW : k.expH)) share = extra / exp;
                }
                Rect kr;
                if (g.horizontal) kr = new Rect(pos, inner.yMin, k.w + share, k.expH ? inner.height : k.h);
                else kr = new Rect(inner.xMin, pos, k.expW ? inner.width : k.w, k.h + share);
                pos += (g.horizontal ? kr.width : kr.height) + Spacing;
                if (k.group) Place(k, kr); else k.rect = kr;
            }
        }
    }
}
