// Stand-in for the Unity engine: PlayerConsole (the player loop driven by typed commands; not a Unity type); not Unity's code.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerConsole
    {
        /// <summary>The controls drawn in the last frame's Repaint pass, in drawing order.</summary>
        public static IList<GUIControlRecord> LastFrame { get { return GUI.s_LastFrame.AsReadOnly(); } }

        /// <summary>Reads commands, one a line, until the end of input or until the game quits; then quits the game.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while (!Engine.HasQuit && (line = input.ReadLine()) != null)
            {
                Execute(line, output);
                output.Flush();
            }
            for (int attempt = 0; attempt < 3 && !Engine.HasQuit; attempt++)
            {
                Application.Quit();
                for (int i = 0; i < 10 && !Engine.HasQuit; i++) Engine.Frame();
            }
            output.Flush();
        }

        private static void Frame() { if (!Engine.HasQuit) Engine.Frame(); }

        /// <summary>After input: one more frame when the screen drawn is already gone (e.g. a level was loaded), so `show` shows the new one.</summary>
        private static void Settle() { if (GUI.Stale) Frame(); }

        private static bool Numbers(string arg, int count, out float[] values)
        {
            string[] parts = arg.Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            values = new float[count];
            if (parts.Length != count) return false;
            for (int i = 0; i < count; i++)
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) return false;
            return true;
        }

        private static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }

        /// <summary>One command: frames [N], show, click TEXT, type TEXT, key NAME[+NAME...], mouse X Y, aim X Y Z, press, objects [TEXT], quit.</summary>
        public static void Execute(string commandLine, TextWriter output)
        {
            string line = (commandLine ?? "").Trim();
            if (line == "" || line.StartsWith("#")) return;
            int space = line.IndexOf(' ');
            string command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            float[] v;
            switch (command)
            {
                case "frames":
                    int n = 1;
                    if (arg != "" && !int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) { output.WriteLine("usage: frames N"); return; }
                    for (int i = 0; i < n && !Engine.HasQuit; i++) Engine.Frame();
                    break;
                case "show":
                    foreach (GUIControlRecord r in LastFrame) output.WriteLine(r.ToString());
                    break;
                case "click":
                    GUIControlRecord target = LastFrame.FirstOrDefault(r => (r.kind == "button" || r.kind == "toggle" || r.kind == "grid")
                        && (r.text == arg || r.text.Replace("\r", "").Replace("\n", " / ") == arg));
                    if (target == null) { output.WriteLine("no control \"" + arg + "\""); return; }
                    Input.MoveMouse(target.rect.xMin + target.rect.width / 2, Screen.height - (target.rect.yMin + target.rect.height / 2));
                    GUI.s_ClickText = target.text;
                    Input.QueueMouse(true);
                    Frame();
                    GUI.s_ClickText = null;
                    Input.QueueMouse(false);
                    Frame();
                    Settle();
                    break;
                case "type":
                    GUI.s_PendingText = arg;
                    Input.QueueKeys(new string[0], arg);
                    Frame();
                    Settle();
                    break;
                case "key":
                    if (arg == "") { output.WriteLine("usage: key NAME"); return; }
                    Input.QueueKeys(arg.Split('+'), "");
                    Frame();
                    Settle();
                    break;
                case "mouse":
                    if (!Numbers(arg, 2, out v)) { output.WriteLine("usage: mouse X Y"); return; }
                    Input.MoveMouse(v[0], v[1]);
                    break;
                case "aim":
                    if (!Numbers(arg, 3, out v)) { output.WriteLine("usage: aim X Y Z"); return; }
                    Camera cam = Camera.main;
                    if (cam == null) { output.WriteLine("no main camera"); return; }
                    Vector3 s = cam.WorldToScreenPoint(new Vector3(v[0], v[1], v[2]));
                    if (s.z <= 0) { output.WriteLine("behind the camera"); return; }
                    Input.MoveMouse(s.x, s.y);
                    break;
                case "press":
                    Input.QueueMouse(true);
                    Frame();
                    Input.QueueMouse(false);
                    Frame();
                    Settle();
                    break;
                case "objects":
                    foreach (GameObject go in Engine.LiveObjects())
                    {
                        if (go == null || !go.active || (arg != "" && (go.name ?? "").IndexOf(arg, System.StringComparison.Ordinal) < 0)) continue;
                        Vector3 p = go.transform.position;
                        output.WriteLine(go.name + "  (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")");
                    }
                    break;
                case "quit":
                    Application.Quit();
                    Frame();
                    break;
                default:
                    output.WriteLine("unknown command \"" + command + "\"");
                    break;
            }
        }
    }
}
