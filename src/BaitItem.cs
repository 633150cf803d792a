/*
 * A bait item. When an active unit that can carry it touches it, the bait casts its spell on that
 * unit from the bait's own unit and then destroys itself instead of being picked up. Its
 * destruction also takes its own unit out of the game.
 */
using UnityEngine;

public class BaitItem : InventoryItem {
	public Spell castOnTarget;

	public override void OnTriggerEnter(Collider collider) {
		if (isInInventory || collider == null || collider.gameObject == null) {
			return;
		}

		RTSUnit unit = (RTSUnit) collider.gameObject.GetComponent(typeof(RTSUnit));
		if (unit == null) {
			return;
		}

		if (unit.CanAddItem(this) && unit.IsActive()) {
			RTSUnit owner = (RTSUnit) gameObject.GetComponent(typeof(RTSUnit));
			Spell.CastFromTemplate(owner, castOnTarget, unit, false);
			SelfDestruct();
		}
	}

	public override void OnDestroy() {
		RTSUnit owner = (RTSUnit) gameObject.GetComponent(typeof(RTSUnit));
		owner.SetAlive(false);
		owner.RemoveFromGrid();
		owner.OnDestroy();
		base.OnDestroy();
	}
}
