// Stand-in for the Unity engine: Collider (base of the sphere and box colliders that triggers and raycasts use); not Unity's code.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>Enabled, not destroyed, on an active object that is not destroyed.</summary>
        internal bool Live { get { return this != null && enabled && gameObject != null && gameObject.active; } }

        /// <summary>The world-space shape; false for a collider without one.</summary>
        internal virtual bool GetShape(out Physics.Shape shape) { shape = default(Physics.Shape); return false; }
    }
}
