// Stand-in for the Unity engine: the scene's look as plain data (TextMesh, Skybox, Light, GUITexture, Gizmos); not Unity's code.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class GUITexture : Behaviour
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
