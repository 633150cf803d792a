// Stand-in for the Unity engine: Renderer, which only keeps its materials (nothing is drawn); not Unity's code.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[] { new Material((Shader)null) };
                return m_Materials[0];
            }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material sharedMaterial { get { return material; } set { material = value; } }

        public Material[] materials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }
    }
}
