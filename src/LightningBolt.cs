using UnityEngine;

/// <summary>
/// One bolt from a LightningTower to one target. While it lives it stays on the tower's launch
/// point, faces the target's targeting node and stretches along its forward axis to reach it: the
/// template is modelled to the tower's range, so at its own scale it spans range units. Its look is
/// left to its renderer. The elapsed time the tower reads stops while the game is paused.
/// </summary>
public class LightningBolt : MonoBehaviour {
	private Transform		launchPoint;
	private RTSEntity		target;
	private float			range;
	private Vector3			baseScale;

	private float			elapsedTime = 0.0f;

	private PauseCallback	pc = null;
	private string			localName = "";

	protected PauseCallback GetPauseCallback() {
		if (pc == null) {
			pc = new PauseCallback(
				delegate(bool userPauseState, bool metaPauseState) {
					if (this == null || this.gameObject == null) {
						if (Application.isEditor) {
							Debug.Log("LightningBolt(" + localName + ").PauseCallback:  This REALLY should NOT have happened!");
						}
						PauseState.RemovePauseCallback(pc);
						return;
					}
					if (userPauseState == true || metaPauseState == true) {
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

	public void Ignite(LightningTower source, float range, RTSEntity target) {
		this.range = range;
		this.target = target;
		// LightningTower.Start has already found the same child.
		launchPoint = source.transform.Find("Launch Point");
		baseScale = transform.localScale;
		elapsedTime = 0.0f;
		PauseState.AddPauseCallback(GetPauseCallback());
		Place();
	}

	public float GetElapsedTime() {
		return elapsedTime;
	}

	public virtual void OnDestroy() {
		PauseState.RemovePauseCallback(GetPauseCallback());
	}

	void Update() {
		elapsedTime += Time.deltaTime;
	}

	// After the units have moved.
	void LateUpdate() {
		Place();
	}

	private void Place() {
		transform.position = launchPoint.position;
		// A target destroyed while a burst bolt still lives leaves the bolt where it last pointed.
		if (target != null) {
			Vector3 targetPos = target.GetTargetingNode().transform.position;
			transform.LookAt(targetPos);
			float distance = (targetPos - transform.position).magnitude;
			transform.localScale = new Vector3(baseScale.x, baseScale.y, baseScale.z * distance / range);
		}
	}
}
