/*
 * Spins its object at a constant Euler rate and stops while paused. Start registers the pause
 * callback once. obeyPause and obeyMetaPause choose which pause states disable the component.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	public Vector3		rate;
	public bool			obeyPause = true;
	public bool			obeyMetaPause = true;
	
	private PauseCallback	pc = null;
	private string			localName = "";
	private bool			isStarted = false;
	private bool			isDying = false;
	
	protected PauseCallback GetPauseCallback() {
		if (pc == null) {
			pc = new PauseCallback(
				delegate(bool userPauseState, bool metaPauseState) {
					if (this == null || this.gameObject == null) {
						if (Application.isEditor) {
							Debug.Log("Rotator(" + localName + ").PauseCallback:  This REALLY should NOT have happened!");
						}
						PauseState.RemovePauseCallback(pc);
						return;
					}
					// When a flag is false, that pause state is ignored and the object keeps
					// turning.
					if ((obeyPause && userPauseState == true) || (obeyMetaPause && metaPauseState == true)) {
						enabled = false;
					}
					else {
						enabled = true;
					}
				}
			);
		}
		localName = name;
		return pc;
	}
	
	public void Start() {
		if (! isStarted) {
			isStarted = true;
			PauseState.AddPauseCallback(GetPauseCallback());
		}
	}
	
	public void OnDisable() {
		// If the component is disabled while a pause is on, the callback stays registered so that
		// unpausing can enable it again; otherwise the callback is removed.
		if (PauseState.IsPaused() == false) {
			PauseState.RemovePauseCallback(GetPauseCallback());
		}
	}
	
	public virtual void OnDestroy() {
		PauseState.RemovePauseCallback(GetPauseCallback());
	}
	
	public void SelfDestruct() {
		if (! isDying) {
			isDying = true;
			OnDestroy();
			Destroy(gameObject);
		}
	}
	
	void Update() {
		// rate is in degrees per second. For example, with rate (0, 90, 0) and a frame time of
		// 0.02 s, the yaw grows by 1.8 degrees in that frame.
		transform.localRotation = Quaternion.Euler(transform.localEulerAngles + rate * Time.deltaTime);
	}
}
