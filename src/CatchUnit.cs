/*
 * Any unit entering this trigger gets Victory, and an OnVictory game event is sent to this
 * object's hierarchy.
 */
using UnityEngine;

public class CatchUnit : MonoBehaviour {
	public void OnTriggerEnter(Collider collider) {
		if (collider == null || collider.gameObject == null) {
			return;
		}

		RTSUnit unit = (RTSUnit) collider.gameObject.GetComponent(typeof(RTSUnit));
		if (unit == null) {
			return;
		}

		unit.Victory();
		BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnVictory"), SendMessageOptions.DontRequireReceiver);
	}
}
