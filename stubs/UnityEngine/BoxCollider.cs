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
            Quaternion r = transform.rotation;
            shape = Physics.Shape.Box(transform.TransformPoint(center),
                r * new Vector3(1, 0, 0), r * new Vector3(0, 1, 0), r * new Vector3(0, 0, 1),
                new Vector3(System.Math.Abs(size.x * s.x) / 2, System.Math.Abs(size.y * s.y) / 2, System.Math.Abs(size.z * s.z) / 2));
            return true;
        }
    }
}
