// Stand-in for the Unity engine: PlayerPrefs, kept in a plain text file between runs; not Unity's code.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string s_Path = "playerprefs.txt";
        static Dictionary<string, string> s_Values;

        /// <summary>Not a Unity member: the file the preferences are kept in.</summary>
        public static string FilePath
        {
            get { return s_Path; }
            set { s_Path = value; s_Values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(s_Path))
                        foreach (string line in File.ReadAllLines(s_Path, Encoding.UTF8))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                }
                return s_Values;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // This stub writes the file on every SetString call, while Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Values)
                sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_Path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(s_Path, sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
