/*
 * Serves as the idle selection cursor: OnStart registers it as the default cursor, and while it is
 * active, a left click selects what lies under the mouse. Entities are raycast first, and a hit
 * clears the selection before choosing. A floor hit instead looks up the grid node and selects a
 * building standing there.
 */
using UnityEngine;

public class DefaultCursor : RTSCursor {
	protected bool isActive;
	public override bool IsActive() {
		return isActive;
	}
	public override void Activate() {
		isActive = true;
	}
	public override void Deactivate() {
		isActive = false;
	}
	public override void OnStart() {
		SetDefaultCursor(this);
	}

	void LateUpdate() {
		if (!isActive) return;
		if (Input.GetMouseButtonDown(0) && (Event.current == null || Event.current.type != EventType.MouseUp)) {
			RaycastHit r;
			if (InputHelper.RaycastAgainstEntities(out r)) {
				SelectionManager.instance.ClearSelection();
				RTSEntity e = (RTSEntity) r.transform.gameObject.GetComponent(typeof(RTSEntity));
				if (e.IsActive()) {
					InventoryItem item = (InventoryItem) e.gameObject.GetComponent(typeof(InventoryItem));
					// Clicking an owned inventory item selects its owner instead of the item.
					if (item != null && item.owner != null) {
						e = item.owner;
					}
					SelectionManager.instance.AddToSelection(e);
				}
			} else if (InputHelper.RaycastAgainstFloor(out r)) {
				SelectionManager.instance.ClearSelection();
				Vector3 v = r.point;

				v.y = 0; // stupid epsilon change errors
				Node n = GridManager.grid.GetNodeForPos(v, true);
				if (n != null) {
					GameObject building = n.GetBuilding();
					if (building != null) {
						// Only buildings that carry a Selectron component can be selected from the
						// floor.
						Selectron s = (Selectron) building.GetComponent(typeof(Selectron));
						if (s != null) {
							RTSBuilding b = (RTSBuilding) building.GetComponent(typeof(RTSBuilding));
							SelectionManager.instance.AddToSelection(b);
						}
					}
				}
			}
		}
	}
}
