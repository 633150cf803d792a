// Stand-in for the Unity engine: Mesh and MeshFilter, plain vertex data holders; not Unity's code.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        /// <summary>
        /// The body is empty here, while Unity reorders the mesh data for rendering.
        /// </summary>
        public void Optimize() { }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.vertices = (Vector3[])vertices.Clone();
            m.normals = (Vector3[])normals.Clone();
            m.colors = (Color[])colors.Clone();
            m.tangents = (Vector4[])tangents.Clone();
            m.uv = (Vector2[])uv.Clone();
            m.triangles = (int[])triangles.Clone();
            return m;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public class MeshFilter : Component
    {
        [System.NonSerialized] bool m_Instanced;

        public Mesh sharedMesh { get; set; }

        /// <summary>This filter's own copy of its mesh, made on first use as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced && sharedMesh != null) sharedMesh = sharedMesh.Copy();
                m_Instanced = true;
                return sharedMesh;
            }
            set { sharedMesh = value; m_Instanced = true; }
        }
    }
}
