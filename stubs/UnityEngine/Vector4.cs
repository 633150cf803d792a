// Stand-in for the Unity engine: Vector4, four components (tangents, colours as vectors); not Unity's code.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public float sqrMagnitude { get { return x * x + y * y + z * z + w * w; } }

        public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }
        public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
    }
}
