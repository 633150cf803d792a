// Stand-in for the Unity engine: BoxCollider (an oriented box of size around center, following the transform); not Unity's code.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
        public Vector3 center { get; set; }

        internal override bool GetShape(out Physics.Shape shape)
        {
            Vector3 s = transform.lossyScale;
            shape = Physics.Shape.Box(transform.TransformPoint(center), transform.right, transform.up, transform.forward,
                new Vector3(System.Math.Abs(size.x * s.x) / 2, System.Math.Abs(size.y * s.y) / 2, System.Math.Abs(size.z * s.z) / 2));
            return true;
        }
    }
}
