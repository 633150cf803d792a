// Stand-in for the Unity engine: GUIControlRecord (one GUI control drawn in the last Repaint pass; not a Unity type); not Unity's code.
namespace UnityEngine
{
    public sealed class GUIControlRecord
    {
        /// <summary>button, label, box, image, field, toggle or grid.</summary>
        public readonly string kind;
        /// <summary>The text shown (else the image's name); a field's value.</summary>
        public readonly string text;
        /// <summary>Screen rect, GUI coordinates (origin top left).</summary>
        public readonly Rect rect;
        /// <summary>A toggle's state, or whether a grid cell is the selected one.</summary>
        public readonly bool on;
        public readonly string style;

        public GUIControlRecord(string kind, string text, Rect rect, bool on, string style)
        {
            this.kind = kind; this.text = text ?? ""; this.rect = rect; this.on = on; this.style = style ?? "";
        }

        /// <summary>The line `show` prints, e.g. "button  Options", "toggle [x] Enable Music", "grid [x] Easy".</summary>
        public override string ToString()
        {
            string t = text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", " / ");
            if (kind == "toggle") return "toggle " + (on ? "[x] " : "[ ] ") + t;
            if (kind == "grid") return "grid " + (on ? "[x] " : " ") + t;
            return kind + "  " + t;
        }
    }
}
