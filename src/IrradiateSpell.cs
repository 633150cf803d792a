/*
 * Deals radioactive damage to the target at the Damage attribute per second. It deals the same
 * rate to every other unit inside its trigger that passes IsTargetValid.
 */
using UnityEngine;
using System.Collections.Generic;

public class IrradiateSpell : Spell {

	protected List<RTSEntity> potentialTargets = new List<RTSEntity>();

	private void OnTriggerEnter(Collider c) {
		// No neighbours are collected once the main target is no longer valid, and the target
		// itself is never added.
		if (!IsTargetStillValid(targetEntity)) {
			return;
		}
		if (c.gameObject.tag == "Units" &&
		    c.gameObject != targetEntity.gameObject) {
			potentialTargets.Add((RTSEntity)c.gameObject.GetComponent(typeof(RTSEntity)));
		}
	}

	private void OnTriggerExit(Collider c) {
		if (c.gameObject.tag == "Units") {
			potentialTargets.Remove((RTSEntity)c.gameObject.GetComponent(typeof(RTSEntity)));
		}
	}

	public override void Update() {
		base.Update();
		if (spellState == SpellState.Ongoing) {
			// Do our target.
			targetEntity.InflictDamage(Damage.Radioactive, attributes.ValueAsFloat(Attr.Damage) * Time.deltaTime);

			float d = attributes.ValueAsFloat(Attr.Damage);

			// Do our spreader.
			foreach (RTSEntity e in potentialTargets) {
				if (IsTargetValid(e)) {
					// Do damage.
					float amt = d * Time.deltaTime;
					e.InflictDamage(Damage.Radioactive, amt);
				}
			}
		}
	}

}
