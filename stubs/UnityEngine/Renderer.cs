// Stand-in for the Unity engine: Renderer, which only keeps its materials (nothing is drawn); not Unity's code.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] bool m_Instanced;

        public bool enabled { get; set; } = true;

        /// <summary>The shared materials, as a copy of the renderer was given them.</summary>
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        /// <summary>This renderer's own copies of its materials, made on first use as Unity does.</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[] { new Material((Shader)null) };
                Instance();
                return m_Materials[0];
            }
            set
            {
                sharedMaterial = value;
                m_Instanced = true;
            }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = true; }
        }

        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
        }
    }
}
