// Stand-in for the Unity engine: SphereCollider (a sphere of radius around center, scaled by the largest lossy scale); not Unity's code.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }

        internal override bool GetShape(out Physics.Shape shape)
        {
            Vector3 s = transform.lossyScale;
            float scale = System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
            shape = Physics.Shape.Sphere(transform.TransformPoint(center), radius * scale);
            return true;
        }
    }
}
