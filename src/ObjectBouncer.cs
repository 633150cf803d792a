using UnityEngine;

/// <summary>
/// Bounces a dropped object; LandEffect names the game event for its landing, which GemRandomizer
/// points at the chosen gem's effect ("OnGem1", "OnGem2", ...).
/// </summary>
public class ObjectBouncer : MonoBehaviour {
	public string LandEffect;
	public float bounceHeight = 2.0f;
	public float bounceTime = 1.0f;

	private float elapsed = -1.0f;	// time since the drop; below zero while at rest
	private float lift;				// how far the bounce has the object off the ground now

	/// <summary>
	/// InventoryItem broadcasts OnDrop as the carrier dies and the item goes home.
	/// </summary>
	public void OnGameEvent(GameEvent evt) {
		if (evt.eventType == "OnDrop") {
			elapsed = 0.0f;
		}
	}

	/// <summary>
	/// One hop up and back down to wherever the object lies; as it comes to rest, the landing
	/// effect is broadcast.
	/// </summary>
	void Update() {
		if (elapsed < 0) {
			return;
		}
		elapsed += Time.deltaTime;
		float t = Mathf.Min(elapsed / bounceTime, 1.0f);
		float height = 4.0f * bounceHeight * t * (1.0f - t);
		transform.position += Vector3.up * (height - lift);
		lift = height;
		if (t >= 1.0f) {
			elapsed = -1.0f;
			BroadcastMessage("OnGameEvent", new GameEvent(gameObject, LandEffect), SendMessageOptions.DontRequireReceiver);
		}
	}
}
