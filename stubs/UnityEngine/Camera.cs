// Stand-in for the Unity engine: Camera (Camera.main and a plain perspective projection of the screen); not Unity's code.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
                if (tagged == null) return null;
                foreach (GameObject go in tagged)
                {
                    if (go == null || !go.active) continue;
                    foreach (Component c in go.GetComponents(typeof(Camera)))
                    {
                        Camera cam = c as Camera;
                        if (cam != null && cam.enabled) return cam;
                    }
                }
                return null;
            }
        }

        private float TanHalf { get { return (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0); } }

        /// <summary>The direction (forward component 1) through a screen point (pixels, origin bottom left).</summary>
        private Vector3 Through(float sx, float sy)
        {
            float th = TanHalf;
            float dx = (sx / Screen.width * 2f - 1f) * th * aspect, dy = (sy / Screen.height * 2f - 1f) * th;
            Transform t = transform;
            return t.right * dx + t.up * dy + t.forward;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = Through(position.x, position.y);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        /// <summary>Screen pixels (origin bottom left); z is the depth along the camera's forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 v = position - t.position;
            float x = Vector3.Dot(v, t.right), y = Vector3.Dot(v, t.up), z = Vector3.Dot(v, t.forward);
            float th = TanHalf;
            return new Vector3((x / (z * th * aspect) + 1f) * 0.5f * Screen.width, (y / (z * th) + 1f) * 0.5f * Screen.height, z);
        }
    }
}
