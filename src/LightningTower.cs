/*
 * Draws lightning bolts from the tower's launch point to every target the RTSTower reports, and
 * pauses itself by toggling `enabled` through a PauseState callback. In continuous mode,
 * LateUpdate keeps one bolt per visible target each frame, stopping bolts for lost targets and
 * starting bolts for new ones. Otherwise, OnFire starts one bolt per target as a burst, and
 * LateUpdate ends each bolt after about a third of a second. It only accepts the next burst once
 * every bolt from the last one is gone.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Resides on a tower.  Is responsible for spawning lightning bolts that go at
/// each target a tower sees.
/// </summary>
public class LightningTower : MonoBehaviour, TowerDelegate {
	/// <summary>
	/// Only the starting value; Start replaces it from the tower's ShotInterval attribute.
	/// </summary>
	public bool continuous = true;
	// in the case of a not continuous LightningTower
	// if there are bolts currently firing, it means
	// we can't fire again
	
	public bool debug;
	
	public LightningBolt boltTemplate;
	Transform launchPoint;
	
	RTSTower tower;
	PauseCallback pc;
	string localName = "";
	
	/// <summary>
	/// Live bolts keyed by target; at most one bolt exists per target.
	/// </summary>
	Dictionary<RTSEntity, LightningBolt> bolts = new Dictionary<RTSEntity, LightningBolt>();
	/// <summary>
	/// Scratch map that LateUpdate fills and then swaps with `bolts`, so no new dictionary is made
	/// each frame.
	/// </summary>
	Dictionary<RTSEntity, LightningBolt> newBolts = new Dictionary<RTSEntity, LightningBolt>();
	
	/// <summary>
	/// The delegate is built once and cached, so the same instance is both added and removed. The
	/// null check catches calls after Unity has destroyed the object, and `localName` keeps the
	/// name available for that log.
	/// </summary>
	protected PauseCallback GetPauseCallback() {
		if (this.pc == null) {
			this.pc = delegate(bool userPauseState, bool metaPauseState) {
				if (this == null || this.gameObject == null) {
					if (Application.isEditor) {Debug.Log("LightningTower("+localName+").PauseCallback:  This REALLY should NOT have happened!");}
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
			Transform launch = transform.Find("Launch Point");
			if (launch == null) {
				Debug.LogError(name + ": Couldn't find a child named 'Launch Point'!");
			}
			this.launchPoint = launch;
			this.tower = (RTSTower)gameObject.GetComponent(typeof(RTSTower));
			
			// For example, a ShotInterval of 0 gives continuous bolts, while 0.5 gives timed
			// bursts driven by OnFire.
			continuous = tower.attributes.ValueAsFloat(Attr.ShotInterval) < 0.01f;
			PauseState.AddPauseCallback(GetPauseCallback());
		}
	}
	
	public void StopBolt(LightningBolt b) {
		// The loop breaks straight after Remove, because continuing to enumerate a modified
		// dictionary would throw.
		foreach (KeyValuePair<RTSEntity, LightningBolt> itr in bolts) {
			if (itr.Value == b) {
				bolts.Remove(itr.Key);
				break;
			}
		}
		if (b != null && b.gameObject != null) {
			Destroy(b.gameObject);
		}
	}
	
	public void StopBolt(RTSEntity t) {
		if (bolts.ContainsKey(t)) {
			LightningBolt b = bolts[t];
			if (b != null) {
				Destroy(b.gameObject);
			}
			bolts.Remove(t);
		}
	}
	
	void StartBolt(RTSEntity t) {
		// The copy is made at the template's position and then moved to the launch point. If Start
		// did not find a child named "Launch Point", this line throws.
		LightningBolt b = (LightningBolt)Instantiate(boltTemplate, boltTemplate.transform.position, Quaternion.identity);
		b.transform.position = this.launchPoint.position;
		
		// Activates the copy and all its children, even when the template itself is inactive.
		b.gameObject.SetActiveRecursively(true);
		bolts[t] = b;
		b.Ignite(this, tower.attributes.ValueAsFloat(Attr.AttackRadius), t);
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
	
	bool fire = false;
	/// <summary>
	/// In burst mode `fire` blocks new bolts until LateUpdate has stopped them all. The event below
	/// is sent whenever any bolt is alive, in either mode.
	/// </summary>
	public void OnFire() {
		if (!continuous) {
			if (!fire) {
				fire = true;
				foreach (RTSEntity itr in tower.GetTargets()) {
					if (! bolts.ContainsKey(itr) && itr != null && itr.IsActive()) {
						// only fire if we don't already have a bolt here
						StartBolt(itr);
					}
				}
			}
		}
		if (bolts.Count > 0) {
			BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnStartFiring"), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void LateUpdate() {
		List<RTSEntity> visibleTargets = tower.GetTargets();
		
		if (continuous) {
			newBolts.Clear();
			foreach (RTSEntity itr in visibleTargets) {
				if (bolts.ContainsKey(itr)) {
					newBolts[itr] = bolts[itr];
				}
			}
			
			// testing against a cache
			LightningBolt[] cache = new LightningBolt[bolts.Values.Count];
			bolts.Values.CopyTo(cache, 0);
			foreach (LightningBolt itr in cache) {
				if (newBolts.ContainsValue(itr) == false) {
					StopBolt(itr);
				}
			}
			
			// After the swap, `bolts` holds only the kept bolts. The old map becomes next frame's
			// scratch map and is cleared before it is reused.
			Dictionary<RTSEntity, LightningBolt> tmp = bolts;
			bolts = newBolts;
			newBolts = tmp;
			
			foreach (RTSEntity itr in visibleTargets) {
				if (bolts.ContainsKey(itr) == false) {
					StartBolt(itr);
				}
			}
		} else if (fire) {
			// testing against a cache
			LightningBolt[] cache = new LightningBolt[bolts.Values.Count];
			bolts.Values.CopyTo(cache, 0);
			foreach (LightningBolt itr in cache) {
				// Each burst bolt lives until its elapsed time reaches 0.333.
				if ((itr.GetElapsedTime() >= 0.333f)) {
					StopBolt(itr);
				}
			}
			if (bolts.Keys.Count == 0) {
				fire = false;
			}
		}
	}
}
