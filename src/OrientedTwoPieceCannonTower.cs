/*
 * Aims a two-part cannon at the first target the RTSTower reports and fires a Projectile once a
 * fire request is pending. The `yAxis` piece slerps toward the target's targeting node, or back to
 * the rotation it had at Start when there is no target. The `zAxis` piece copies only its yaw.
 * OnFire only raises a flag, and Update spends it on one shot when the aim allows. Pausing toggles
 * `enabled` through a cached PauseState callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrientedTwoPieceCannonTower : MonoBehaviour, TowerDelegate {
	public GameObject yAxis;
	public GameObject zAxis;
	
	public Projectile projectileTemplate;
	
	public GameObject launchPoint;
	
	RTSTower tower;
	/// <summary>
	/// Chosen at the end of each Update, so aiming and firing use the target picked in the previous
	/// frame.
	/// </summary>
	RTSEntity targetCache;
	
	public float turnRate = 5.0f;
	/// <summary>
	/// Rotation to return to when no target is active, taken once in Start.
	/// </summary>
	Quaternion baseline;
	float distanceFromTarget = -1.0f;
	
	bool fire = false;
	
	PauseCallback pc;
	string localName = "";
	
	protected PauseCallback GetPauseCallback() {
		if (this.pc == null) {
			this.pc = delegate(bool userPauseState, bool metaPauseState) {
				if (this == null || this.gameObject == null) {
					if (Application.isEditor) {Debug.Log("OrientedTwoPieceCannonTower("+localName+").PauseCallback:  This REALLY should NOT have happened!");}
					PauseState.RemovePauseCallback(pc);
					return;
				}
				if (userPauseState || metaPauseState) {
					this.enabled = false;
				} else {
					this.enabled = true;
				}
			};
		}
		this.localName = this.name;
		return this.pc;
	}
	
	public void Start() {
		if (!isStarted) {
			isStarted = true;
			this.tower = (RTSTower)gameObject.GetComponent(typeof(RTSTower));
			baseline = yAxis.transform.rotation;
			PauseState.AddPauseCallback(GetPauseCallback());
		}
	}
	public virtual void OnDestroy() {
		PauseState.RemovePauseCallback(GetPauseCallback());
	}
	
	bool isStarted = false;
	bool isDying = false;
	public void SelfDestruct() {
		if (!this.isDying) {
			this.isDying = true;
			BroadcastMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject);
		}
	}
	
	void Update() {
		Quaternion yRotation = yAxis.transform.rotation;
		Quaternion newrot;
		if (targetCache != null && targetCache.IsActive()) {
			newrot = Quaternion.LookRotation(targetCache.GetTargetingNode().transform.position - yAxis.transform.position);
		} else {
			newrot = baseline;
		}
		// The blend factor is deltaTime*turnRate. For example, at 60 fps with a rate of 5 it is
		// about 0.083, so each frame covers about 8% of the remaining angle.
		yRotation = Quaternion.Slerp(yRotation, newrot, Time.deltaTime*turnRate);
		
		Vector3 euler = yRotation.eulerAngles;
		
		// The base piece only turns around the vertical axis, using the yaw of the blended
		// rotation.
		zAxis.transform.rotation = Quaternion.Euler(new Vector3(0, euler.y, 0));
		yAxis.transform.rotation = Quaternion.Euler(euler);
		
		distanceFromTarget = Mathf.Abs(Quaternion.Angle(newrot, yAxis.transform.rotation));
		
		// A pending request stays set until a shot is made, so a request made while the cannon has
		// no target fires later.
		if (fire && targetCache != null && targetCache.IsActive() && distanceFromTarget < 15.0f) {
			Projectile p = (Projectile)Instantiate(projectileTemplate, launchPoint.transform.position, launchPoint.transform.rotation);
			p.FireAt(targetCache, tower.attributes.Value(Attr.Damage), tower.GetDamageType());
			fire = false;
			
			BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnFire"), SendMessageOptions.DontRequireReceiver);
		}
		
		List<RTSEntity> towerTargets = tower.GetTargets();
		if (towerTargets.Count > 0) {
			targetCache = towerTargets[0];
		} else {
			targetCache = null;
		}
		if (targetCache != null && targetCache.IsActive() == false) {
			targetCache = null;
		}
	}
	
	public void OnFire() {
		fire = true;
	}
}
