// Stand-in for the camera glow image effect the game took from elsewhere; not its original code.
using UnityEngine;

/// <summary>
/// The glow (bloom) image effect of a camera. Nothing is rendered here, so all the game uses, the
/// enabled switch, is all it has.
/// </summary>
public class GlowEffect : MonoBehaviour {
}
