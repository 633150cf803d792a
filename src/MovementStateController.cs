/*
 * Plays the inspector-configured animation for each MovementState carried by OnGameEvent,
 * cross-fading into it at a speed scaled by the event's rate and queuing any follow-up clip. It
 * also registers with PauseState, so the Animation component stops advancing while either pause
 * flag is set, and unregisters on destroy.
 */
using UnityEngine;  // so we can extend MonoBehaviour, use GameObject, Vector3, Debug, etc.
using System.Collections;	// for IEnumerator support
using System.Collections.Generic;  // support for using lists and hashmaps, sets, etc.

[System.Serializable]
public class MovementDef {
	public MovementState state; // the state that this object represents
	public MovementState followupAnimation = MovementState.Undefined;
	public string animationName;  // for the first clip, use this name
	public float scaleFactor;   // use this multiplied by the rate to adjust the animation speed
	public WrapMode wrapMode;
}

public class MovementStateController : MonoBehaviour
{
	public Animation animationController;  // assign this in the inspector
	
	public MovementDef[] movements;

	private MovementState currentAnimation;
	private float currentRate;
	private MovementState followupAnimation = MovementState.Undefined;
	private Dictionary<MovementState, MovementDef> movementMap;
	private PauseCallback pc = null;

	void Awake ()
	{
		// Create our hash based on the array of objects passed in the inspector
		movementMap = new Dictionary<MovementState, MovementDef>();
		
		foreach (MovementDef m in movements) {
			// A later entry with the same state overwrites an earlier one.
			movementMap[m.state] = m;
		}

		PauseState.AddPauseCallback(GetPauseCallback());
	}

	
	protected PauseCallback GetPauseCallback()
	{
		// Cached so that AddPauseCallback and RemovePauseCallback receive the same delegate
		// instance.
		if (pc == null) {
			pc = delegate(bool userPauseState, bool metaPauseState) {
				if (this == null || this.gameObject == null) {
					// NOTE: We're in major trouble if this code path gets hit!!!!
					Debug.Log("MovementStateController.PauseCallback:  This should NOT have happened!");
					OnDestroy();
					return;
				}

				if (userPauseState || metaPauseState) {
					if (animationController.enabled) {
						animationController.enabled = false;
					}
					return;
				}
				
				// We're past the first check, so necessarily not paused.
				if (!animationController.enabled) {
					animationController.enabled = true;
				}
			};
		}
		return pc;
	}

	public void OnDestroy ()
	{
		PauseState.RemovePauseCallback(GetPauseCallback());
	}

	public void OnGameEvent(GameEvent evt)
	{
		if (evt.newMovementState == MovementState.Undefined) {
			return;
		}

		// Repeating the same state and rate is ignored, so a playing clip is not restarted. The
		// state must have a MovementDef, or the dictionary lookup throws.
		if (evt.newMovementState != currentAnimation || evt.movementRate != currentRate) {
			MovementDef def = movementMap[evt.newMovementState];
			// Speed is rate times scaleFactor: rate 2 with scaleFactor 0.5 plays at normal speed.
			animationController[def.animationName].speed = evt.movementRate*def.scaleFactor;
			animationController.CrossFade(def.animationName, 0.4f, PlayMode.StopAll);
			animationController.wrapMode = def.wrapMode;
			currentAnimation = evt.newMovementState;
			currentRate = evt.movementRate;
			followupAnimation = def.followupAnimation;
			
			// followupAnimation defaults to Undefined, so nothing is queued unless a def names a
			// mapped follow-up. When one is queued, the component-wide wrapMode ends as the
			// follow-up's.
			if (movementMap.ContainsKey(followupAnimation)) {
				def = movementMap[followupAnimation];
				animationController.CrossFadeQueued(def.animationName, 0.4f);
				animationController.wrapMode = def.wrapMode;
				animationController[def.animationName].speed = evt.movementRate*def.scaleFactor;
			}
		}
	}
}
