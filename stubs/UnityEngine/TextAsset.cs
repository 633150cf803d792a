// Stand-in for the Unity engine: TextAsset, a named text resource the start fills from a data file; not Unity's code.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        /// <summary>Not a Unity member: the start makes each text resource from a file.</summary>
        public TextAsset(string name, string text)
        {
            this.name = name;
            m_Text = text;
        }

        public string text { get { return m_Text; } }
    }
}
