// Stand-in for the Unity engine: RaycastHit (what a Physics raycast hit); not Unity's code.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }
}
