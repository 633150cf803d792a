// Stand-in for the Unity engine: Material and Shader, which keep the properties the code sets and give them back; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// A new shader with the given name is always returned here, while Unity gives null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Props["_Color"] = Color.white;
            m_Props["_MainTex"] = null;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_Props = new Dictionary<string, object>(source.m_Props);
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        /// <summary>
        /// Only properties that were set, plus the two added by the constructor, count here, while
        /// Unity asks the shader.
        /// </summary>
        public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName); }

        T Get<T>(string key, T def)
        {
            object v;
            return m_Props.TryGetValue(key, out v) && v is T ? (T)v : def;
        }

        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetColor(string propertyName, Color value) { m_Props[propertyName] = value; }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST.offset", Vector2.zero); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Props[propertyName + "_ST.offset"] = offset; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST.scale", Vector2.one); }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Props[propertyName + "_ST.scale"] = scale; }
    }
}
