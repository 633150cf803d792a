/*
 * Moves a homing shell toward its target's targeting node, and lands the hit when it is within 1
 * unit and its trigger has touched the target. A landed hit damages the target, can cast a spell
 * on it, and with splash enabled damages the other units that are inside its trigger at that
 * moment. The creator must call FireAt right after instantiating it, because Update destroys a
 * shell that has no active target. Pausing toggles `enabled` through a cached PauseState callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All the stuff a projectile needs to do it's blowing up thing.
/// </summary>
public class Projectile : AttributedBehaviour, Caster {
	public Spell castOnTarget;
	public bool orientToTarget = true;
	public bool doesSplashDamage = false;
	
	// state that gets set by the creator 
	protected Spell spell;
	protected RTSEntity target;
	protected float damageAmount;
	protected Damage damageType;
	protected Vector3 originalPosition;
	protected Vector3 fallbackPosition;
	
	/// <summary>
	/// Tagged "Units" inside the trigger, not counting the main target; only filled when splash is
	/// on.
	/// </summary>
	protected List<RTSEntity> potentialTargets = new List<RTSEntity>();
	
	PauseCallback pc;
	string localName = "";
	
	protected PauseCallback GetPauseCallback() {
		if (this.pc == null) {
			this.pc = delegate(bool userPauseState, bool metaPauseState) {
				if (this == null || this.gameObject == null) {
					if (Application.isEditor) {Debug.Log("RTSEntity("+localName+").PauseCallback:  This REALLY should NOT have happened!");}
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
			PauseState.AddPauseCallback(GetPauseCallback());
			OnStart(); // is a no-op in the base class, this is a user-supplemented callback
		}
	}
	public virtual void OnStart() {}
	public virtual void OnDestroy() {
		PauseState.RemovePauseCallback(GetPauseCallback());
	}
	
	bool isStarted = false;
	bool isDying = false;
	public void SelfDestruct() {
		if (!this.isDying) {
			this.isDying = true;
			OnDestroy();
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Set only by a trigger contact with the target's own collider.
	/// </summary>
	bool haveTarget = false;
	bool useFallback = false;
	
	public float maxDistanceFromFallbackTargetForSuicide = 0.5f;
	public float maxTurnAngleBeforeGivingUpOnTarget = 45f;
	
	void OnTriggerEnter(Collider c) {
		if (target == null) {
			return;
		}
		GameObject g = c.gameObject;
		if (doesSplashDamage) {
			// Only objects tagged "Units" are tracked, and the main target is left out so it is
			// not damaged twice.
			if (g.tag == "Units" && g != target.gameObject) {
				potentialTargets.Add((RTSEntity)g.GetComponent(typeof(RTSEntity)));
			}
		}
		if (g == target.gameObject) {
			haveTarget = true;
		}
	}
	void OnTriggerExit(Collider c) {
		if (doesSplashDamage) {
			if (c.gameObject.tag == "Units") {
				potentialTargets.Remove((RTSEntity)c.gameObject.GetComponent(typeof(RTSEntity)));
			}
		}
	}
	protected void DoShotLanded() {
		if (target == null) {return;}
		BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnImpact"), SendMessageOptions.DontRequireReceiver);
		
		target.InflictDamage(damageType, damageAmount, false);
		
		if (castOnTarget != null) {
			if (castOnTarget.IsTargetValid(target)) {
				Spell.CastFromTemplate(this, castOnTarget, target, false);
			}
		}
		
		// Splash damage here!
		
		Vector3 target_point = target.transform.position;
		foreach (RTSEntity itr in potentialTargets) {
			// Entries can be null when a unit was destroyed while it was inside the trigger.
			if (itr != null) {
				float deltaDistance = (target_point - itr.transform.position).magnitude;
				float scale = 2.0f * ((SphereCollider)collider).radius;
				float percentAffected = (scale - deltaDistance) / scale;
				if (percentAffected < 0) {
					percentAffected = 0;
				}
				float scaledDamage = damageAmount * percentAffected;
				itr.InflictDamage(damageType, scaledDamage, false);
				if (castOnTarget != null) {
					if (castOnTarget.IsTargetValid(itr)) {
						Spell.CastFromTemplate(this, castOnTarget, itr, false);
					}
				}
			}
		}
	}
	
	public void FireAt(RTSEntity t, float dmgAmt, Damage dmgType) {
		damageAmount = dmgAmt;
		damageType = dmgType;
		
		target = t;
		originalPosition = transform.position;
		// The target must not be null here. Its node position at launch seeds `fallbackPosition`.
		fallbackPosition = target.GetTargetingNode().transform.position;
		
		if (orientToTarget) {
			transform.rotation = Quaternion.LookRotation(fallbackPosition - originalPosition);
		}
	}
	public virtual void OnFizzle() {
		SelfDestruct();
	}
	public virtual void OnImpact() {
		DoShotLanded();
		SelfDestruct();
	}
	
	public int ManaLeft {
		// Reports the spell's mana cost, or 0 when there is no spell to cast.
		get { return (castOnTarget != null) ? castOnTarget.attributes.Value(Attr.ManaCost) : 0;}
	}
	public void SpendMana (int manaCost)
	{
	}

	
	public virtual void Update() {
		
		if (target == null || target.IsActive() == false || useFallback == true) {
			SelfDestruct();
			return;
		}
		Vector3 targetPosition = target.GetTargetingNode().transform.position;
		Vector3 currentPosition = transform.position;
		Vector3 rawDelta = targetPosition - currentPosition;
		// The step is MovementRate*deltaTime along the direction to the target, capped so the
		// shell never overshoots. For example, with a rate of 20 and a deltaTime of 0.05 the step
		// is 1, but a target 0.6 away is reached in exactly 0.6.
		Vector3 delta = rawDelta.normalized * Time.deltaTime * attributes.ValueAsFloat(Attr.MovementRate);
		if (delta.sqrMagnitude > rawDelta.sqrMagnitude) {
			delta = rawDelta;
		}
		transform.position += delta;
		currentPosition = transform.position;
		Vector3 diff = targetPosition - currentPosition;
		
		// Needs both closeness (squared distance of 1 or less) and an actual trigger contact with
		// the target.
		if (diff.sqrMagnitude <= 1.0f && haveTarget) {
			OnImpact();
		}
		
		if (useFallback == true) {
			// Compares squared distances, so the threshold is squared too.
			if ((currentPosition-targetPosition).sqrMagnitude <= maxDistanceFromFallbackTargetForSuicide*maxDistanceFromFallbackTargetForSuicide) {
				OnFizzle();
				return;
			}
		} else {
			if (target != null && target.IsActive() == true) {
				fallbackPosition = targetPosition;
			}
		}
		if (orientToTarget) {
			transform.LookAt(targetPosition);
		}
	}
}
