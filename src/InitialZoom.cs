using UnityEngine;

/// <summary>
/// The first "Units" object to enter any InitialZoom trigger broadcasts OnLaunch, points the camera
/// at zoomTarget (or this object) and drops its collider. After zoomPeriod seconds it clears that
/// camera target, while every other instance disables itself.
/// </summary>
public class InitialZoom : MonoBehaviour
{
	public Transform zoomTarget = null;
	public float zoomPeriod = 3.5f;
	private static bool isTriggered = false;
	private bool isTriggeredByMe = false;
	
	private float elapsed = 0.0f;
	
	void Awake()
	{
		// Shared by all instances and reset on each Awake, so only one trigger fires per loaded
		// level.
		isTriggered = false;
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.tag == "Units" && !isTriggered) {
			isTriggeredByMe = true;
			isTriggered = true;
			BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnLaunch"), SendMessageOptions.DontRequireReceiver);
			CameraController.Instance.SetCameraTarget(zoomTarget!=null ? zoomTarget : transform, false, true);
			Destroy(collider);
		}
	}
	
	void Update()
	{
		if (!isTriggeredByMe) {
			if (isTriggered) {
				enabled = false;
			}
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= zoomPeriod) {
			CameraController.Instance.ClearTarget(zoomTarget!=null ? zoomTarget : transform);
			enabled = false;
		}
	}
}
