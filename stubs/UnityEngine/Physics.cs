// Stand-in for the Unity engine: Physics (trigger enter/stay/exit each frame, and raycasts against sphere and box colliders); not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>A collider in world space: a sphere (c, r) or an oriented box (c, axes a0..a2, half extents e).</summary>
        internal struct Shape
        {
            /// <summary>
            /// Only spheres and oriented boxes can be described here, while Unity also has capsule,
            /// mesh and other collider shapes.
            /// </summary>
            public bool box;
            public Vector3 c, a0, a1, a2, e;
            public float r;

            public static Shape Sphere(Vector3 c, float r) { return new Shape { c = c, r = r }; }
            public static Shape Box(Vector3 c, Vector3 a0, Vector3 a1, Vector3 a2, Vector3 e)
            {
                return new Shape { box = true, c = c, a0 = a0.normalized, a1 = a1.normalized, a2 = a2.normalized, e = e };
            }
            public Vector3 Axis(int i) { return i == 0 ? a0 : i == 1 ? a1 : a2; }
            public float Ext(int i) { return i == 0 ? e.x : i == 1 ? e.y : e.z; }
        }

        private static Dictionary<long, Collider[]> s_Pairs = new Dictionary<long, Collider[]>();


        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void Reset() { s_Pairs = new Dictionary<long, Collider[]>(); }

        private static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go == null || !go.active) continue;
                foreach (Component c in go.GetComponents(typeof(Collider)))
                {
                    Collider col = c as Collider;
                    if (col != null && col.Live) list.Add(col);
                }
            }
            return list;
        }

        private static void Send(Collider to, string message, Collider other)
        {
            if (to.Live) Engine.SendToObject(to.gameObject, message, other);
        }

        /// <summary>Tests every pair of live colliders with at least one trigger, and sends OnTriggerEnter/Stay/Exit to both objects
        /// (Exit only to the survivor when the other collider or its object is gone or inactive).</summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void Step()
        {
            List<Collider> all = LiveColliders();
            Shape[] shapes = new Shape[all.Count];
            bool[] has = new bool[all.Count];
            for (int i = 0; i < all.Count; i++) has[i] = all[i].GetShape(out shapes[i]);
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < all.Count; i++)
            {
                if (!has[i]) continue;
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!has[j] || !(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (!Overlap(shapes[i], shapes[j])) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
                    now[Key(a, b)] = new[] { a, b };
                }
            }
            Dictionary<long, Collider[]> before = s_Pairs;
            s_Pairs = now;
            foreach (KeyValuePair<long, Collider[]> p in before)
            {
                if (now.ContainsKey(p.Key)) continue;
                Send(p.Value[0], "OnTriggerExit", p.Value[1]);
                Send(p.Value[1], "OnTriggerExit", p.Value[0]);
            }
            foreach (KeyValuePair<long, Collider[]> p in now)
            {
                string message = before.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(p.Value[0], message, p.Value[1]);
                Send(p.Value[1], message, p.Value[0]);
            }
        }

        private static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID(); }

        private static bool Overlap(Shape a, Shape b)
        {
            if (!a.box && !b.box) { Vector3 d = a.c - b.c; return Vector3.Dot(d, d) <= (a.r + b.r) * (a.r + b.r); }
            if (a.box && !b.box) return SphereBox(b, a);
            if (!a.box) return SphereBox(a, b);
            return BoxBox(a, b);
        }

        private static bool SphereBox(Shape s, Shape b)
        {
            Vector3 d = s.c - b.c, closest = b.c;
            for (int i = 0; i < 3; i++)
            {
                float q = System.Math.Max(-b.Ext(i), System.Math.Min(b.Ext(i), Vector3.Dot(d, b.Axis(i))));
                closest = closest + b.Axis(i) * q;
            }
            Vector3 off = s.c - closest;
            return Vector3.Dot(off, off) <= s.r * s.r;
        }

        // Separating axis test over the 15 axes of two oriented boxes.
        private static bool BoxBox(Shape a, Shape b)
        {
            Vector3 t = b.c - a.c;
            List<Vector3> axes = new List<Vector3> { a.a0, a.a1, a.a2, b.a0, b.a1, b.a2 };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 c = Vector3.Cross(a.Axis(i), b.Axis(j));
                    if (Vector3.Dot(c, c) > 1e-8f) axes.Add(c);
                }
            foreach (Vector3 l in axes)
            {
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++) { ra += a.Ext(i) * System.Math.Abs(Vector3.Dot(a.Axis(i), l)); rb += b.Ext(i) * System.Math.Abs(Vector3.Dot(b.Axis(i), l)); }
                if (System.Math.Abs(Vector3.Dot(t, l)) > ra + rb) return false;
            }
            return true;
        }

        /// <summary>Distance along the ray (direction normalized) to the shape's surface; no hit when the origin is inside, as in Unity.</summary>
        private static bool Intersect(Shape s, Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            dist = 0; normal = new Vector3(0, 0, 0);
            if (!s.box)
            {
                Vector3 m = o - s.c;
                float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - s.r * s.r;
                if (c <= 0 || b > 0) return false;
                float disc = b * b - c;
                if (disc < 0) return false;
                dist = -b - (float)System.Math.Sqrt(disc);
                normal = (o + d * dist - s.c) / s.r;
                return true;
            }
            float tmin = 0, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 1;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float lo = Vector3.Dot(o - s.c, s.Axis(i)), ld = Vector3.Dot(d, s.Axis(i)), ext = s.Ext(i);
                if (System.Math.Abs(lo) > ext) inside = false;
                if (System.Math.Abs(ld) < 1e-9f) { if (System.Math.Abs(lo) > ext) return false; continue; }
                float t1 = (-ext - lo) / ld, t2 = (ext - lo) / ld;
                float near = System.Math.Min(t1, t2), far = System.Math.Max(t1, t2);
                if (near > tmin) { tmin = near; axis = i; sign = ld > 0 ? -1 : 1; }
                tmax = System.Math.Min(tmax, far);
                if (tmin > tmax) return false;
            }
            if (inside || axis < 0) return false;
            dist = tmin;
            normal = s.Axis(axis) * sign;
            return true;
        }

        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        private static bool InMask(GameObject go, int layerMask) { return (layerMask & (1 << go.layer)) != 0; }

        /// <summary>Every collider the ray hits within distance (triggers too, as in Unity 3), nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                Shape s;
                float d;
                Vector3 n;
                if (!InMask(c.gameObject, layerMask) || !c.GetShape(out s) || !Intersect(s, ray.origin, ray.direction, out d, out n) || d > distance) continue;
                hits.Add(new RaycastHit { m_Collider = c, point = ray.GetPoint(d), normal = n, distance = d });
            }
            // This stub sorts hits nearest first, while Unity's RaycastAll returns them in no
            // guaranteed order.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
    }
}
