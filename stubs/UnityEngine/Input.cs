// Stand-in for the Unity engine: Input (keys, buttons and mouse, fed by the console a frame at a time); not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 s_Mouse = new Vector3(0, 0, 0);
        private static HashSet<string> s_Held = new HashSet<string>(), s_Down = new HashSet<string>();
        private static readonly bool[] s_MouseHeld = new bool[3], s_MouseDown = new bool[3];
        private static readonly List<string> s_PendingKeys = new List<string>();
        private static int s_PendingMouse; // 0 none, 1 button 0 goes down, 2 button 0 goes up
        private static string s_PendingString = "";

        // Unity's default input axes that are not named after a key.
        private static readonly Dictionary<string, string[]> s_Buttons = new Dictionary<string, string[]>
        {
            { "cancel", new[] { "escape" } }, { "submit", new[] { "return", "enter" } }, { "jump", new[] { "space" } },
        };

        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0 || s_MouseDown.Any(b => b); } }

        private static string Norm(string name) { return (name ?? "").Trim().ToLowerInvariant(); }

        /// <summary>
        /// An unknown key name simply gives false here, while Unity throws an ArgumentException for
        /// it.
        /// </summary>
        public static bool GetKey(string name) { return s_Held.Contains(Norm(name)); }
        public static bool GetKeyDown(string name) { return s_Down.Contains(Norm(name)); }

        private static bool Button(string name, HashSet<string> set)
        {
            string n = Norm(name);
            string[] keys;
            // A button name that is neither a key nor one of the three listed axes gives false
            // here, while Unity throws for an input button that is not set up.
            return set.Contains(n) || (s_Buttons.TryGetValue(n, out keys) && keys.Any(set.Contains));
        }
        public static bool GetButton(string buttonName) { return Button(buttonName, s_Held); }
        public static bool GetButtonDown(string buttonName) { return Button(buttonName, s_Down); }

        private static bool Mouse(bool[] state, int button) { return button >= 0 && button < 3 && state[button]; }
        public static bool GetMouseButton(int button) { return Mouse(s_MouseHeld, button); }
        public static bool GetMouseButtonDown(int button) { return Mouse(s_MouseDown, button); }

        /// <summary>The mouse in GUI space (origin top left).</summary>
        internal static Vector2 GUIMouse { get { return new Vector2(s_Mouse.x, Screen.height - s_Mouse.y); } }
        internal static bool Shift { get { return GetKey("shift") || GetKey("left shift") || GetKey("right shift"); } }
        internal static bool Alt { get { return GetKey("alt") || GetKey("left alt") || GetKey("right alt"); } }
        internal static bool Control { get { return GetKey("ctrl") || GetKey("left ctrl") || GetKey("right ctrl"); } }

        internal static void MoveMouse(float x, float y) { s_Mouse = new Vector3(x, y, 0); }
        /// <summary>Keys pressed for the next frame only (typed text too, as a key event of its first character).</summary>
        internal static void QueueKeys(IEnumerable<string> names, string text)
        {
            s_PendingKeys.AddRange(names.Select(Norm).Where(n => n != ""));
            s_PendingString += text ?? "";
        }
        internal static void QueueMouse(bool down) { s_PendingMouse = down ? 1 : 2; }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void Reset()
        {
            s_Mouse = new Vector3(0, 0, 0);
            s_Held.Clear(); s_Down.Clear(); s_PendingKeys.Clear();
            for (int i = 0; i < 3; i++) s_MouseHeld[i] = s_MouseDown[i] = false;
            s_PendingMouse = 0; s_PendingString = "";
        }

        /// <summary>Applies what the console queued, then runs the GUI event passes for it (before Update, so Update sees a used event).</summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void BeginFrame()
        {
            List<Event> events = new List<Event>();
            foreach (string k in s_PendingKeys)
            {
                s_Down.Add(k); s_Held.Add(k);
                events.Add(new Event(EventType.KeyDown) { character = k.Length == 1 ? k[0] : '\0' });
            }
            s_PendingKeys.Clear();
            string typed = s_PendingString;
            s_PendingString = "";
            if (typed != "" && events.Count == 0) events.Add(new Event(EventType.KeyDown) { character = typed[0] });
            // Only mouse button 0 is ever pressed or released here, unlike Unity, which tracks
            // every button.
            if (s_PendingMouse == 1) { s_MouseDown[0] = s_MouseHeld[0] = true; events.Add(new Event(EventType.MouseDown) { clickCount = 1 }); }
            if (s_PendingMouse == 2) { s_MouseHeld[0] = false; events.Add(new Event(EventType.MouseUp) { clickCount = 1 }); }
            s_PendingMouse = 0;
            foreach (Event e in events) GUI.Dispatch(e);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void EndFrame()
        {
            s_Held.Clear(); s_Down.Clear();
            for (int i = 0; i < 3; i++) s_MouseDown[i] = false;
        }
    }
}
