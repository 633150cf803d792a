using UnityEngine;

/// <summary>
/// Bounces a dropped object; LandEffect names the game event for its landing, which GemRandomizer
/// points at the chosen gem's effect ("OnGem1", "OnGem2", ...).
/// </summary>
public class ObjectBouncer : MonoBehaviour {
	public string LandEffect;
}
