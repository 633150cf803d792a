/*
 * A collectible that units can target, path to, pick up on touch and carry. Start records the
 * spawn pose and registers the item in GridManager's target list and in InventoryItemManager's
 * lists for its exclusion class. RemoveFromWorld undoes this on disable, on destroy, or when a
 * validity check throws. Each change to isInInventory is followed by
 * InventoryItemManager.UpdateItem, which keeps the list of available items in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItem : AttributedBehaviour, Target {
	public string messageKey;
	protected string exclusionClass;
	public string ExclusionClass {
		get {
			return(exclusionClass);
		}
	}

	public bool respawnOnOwnerDeath;
	public bool ignoreIgnoreDistance = false;
	public RTSUnit owner;
	protected bool isInInventory;

	public bool IsValid() {
		return(transform != null);
	}

	public bool IsInInventory {
		get {
			return (isInInventory);
		}
	}

	/// <summary>
	/// An entity cannot target an item it owns, nor a flag item while it already has a flag. It
	/// also needs a path from its cell to the item's cell. Unless ignoreDistance or
	/// ignoreIgnoreDistance is set, it must be within AttackRadius: with radius 10, an entity 12
	/// away gives 144 &gt; 100 and fails.
	/// </summary>
	public virtual bool IsValidFor(RTSEntity e, bool ignoreDistance) {
		try {
			if (transform == null) {
				return(false);
			}

			if (((bool)properties[Property.IsFlag] && e.HasFlag()) || e == owner) {
				return(false);
			}

			PathFindingSupport.PathFinder pf = GridManager.instance.GetFinder();
			PathFindingSupport.PathNode start = pf.Grid.GetNodeForPos(e.transform.position);
			PathFindingSupport.PathNode goal = pf.Grid.GetNodeForPos(transform.position);
			PathFindingSupport.NavPath path = pf.CalcPath(start, goal);
			if (path == null) {
				return(false);
			}

			if (!ignoreDistance && !ignoreIgnoreDistance) {
				float range = attributes.ValueAsFloat(Attr.AttackRadius);
				if ((e.transform.position - transform.position).sqrMagnitude > range * range) {
					return(false);
				}
			}

			return(true);
		} catch {
			RemoveFromWorld();
			return(false);
		}
	}

	public virtual void OnTriggerEnter(Collider collider) {
		if (isInInventory || collider == null || collider.gameObject == null) {
			return;
		}

		RTSUnit unit = (RTSUnit) collider.gameObject.GetComponent(typeof(RTSUnit));
		if (unit == null) {
			return;
		}

		// isInInventory and owner are set before UpdateItem so the item leaves the available list.
		// The item then attaches to the unit's carry node or, if there is none, to its targeting
		// node facing the unit's forward.
		if (unit.CanAddItem(this) && unit.IsActive()) {
			BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnPickup"), SendMessageOptions.DontRequireReceiver);
			isInInventory = true;
			owner = unit;
			InventoryItemManager.UpdateItem(this);
			unit.AddInventoryItem(this);

			if (unit.carryNode == null) {
				transform.parent = unit.GetTargetingNode().transform;
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.LookRotation(unit.gameObject.transform.TransformDirection(Vector3.forward), Vector3.up);
			} else {
				transform.parent = unit.carryNode.transform;
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
			}
		}
	}

	public Vector3 position {
		get {
			// A carried item is where its owner is. With neither owner nor transform, the position
			// is infinite, so distance checks never favour the item.
			if (owner != null) {
				return(owner.transform.position);
			} else if (this != null && transform != null) {
				return(transform.position);
			}

			Vector3 ret;
			ret.x = ret.y = ret.z = float.PositiveInfinity;
			return(ret);
		}
	}

    public RTSUnit GetOwner()
    {
        return owner;
    }

	public virtual void OnAddToInventory() {
		InventoryItemManager.UpdateItem(this);
	}

	public virtual void OnRemoveFromInventory() {
        isInInventory = false;
		owner = null;
		InventoryItemManager.UpdateItem(this);
	}

	public void PlayDropEffect() {
		BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnDrop"), SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnDeath() {
		// An item flagged to respawn is dropped and returned to the pose recorded in Start; any
		// other item leaves the world.
		if (respawnOnOwnerDeath) {
			PlayDropEffect();
			isInInventory = false;
			owner = null;
			InventoryItemManager.UpdateItem(this);
			transform.parent = null;
			transform.position = originPosition;
			transform.rotation = originRotation;
		} else {
			RemoveFromWorld();
		}
	}

	public virtual void OnVictory() {
		Player.instance.GameOver(false);
	}

	public void OnEnable() {
		// exclusionClass stays null until InitProperties sets it, so enabling the item before that
		// registers nothing.
		if (exclusionClass != null) {
			AddToWorld();
		}
	}

	public void OnDisable() {
		if (ExclusionClass != null) {
			RemoveFromWorld();
		}
	}

	protected void AddToWorld() {
		GridManager.instance.AddPossibleTarget(this);
		List<InventoryItem> all = InventoryItemManager.Instances(ExclusionClass);
		// The membership checks let AddToWorld and RemoveFromWorld run more than once without
		// duplicating entries.
		if (!all.Contains(this)) {
			all.Add(this);
		}
		InventoryItemManager.UpdateItem(this);
	}

	protected void RemoveFromWorld() {
		GridManager.instance.RemovePossibleTarget(this);
		List<InventoryItem> all = InventoryItemManager.Instances(ExclusionClass);
		if (all.Contains(this)) {
			all.Remove(this);
		}
		List<InventoryItem> available = InventoryItemManager.AvailableInstances(ExclusionClass);
		if (available.Contains(this)) {
			available.Remove(this);
		}
	}

	public virtual void OnDestroy() {
		RemoveFromWorld();
	}

	protected Vector3 originPosition;
	protected Quaternion originRotation;

	private bool isDying = false;
	public void SelfDestruct() {
		if (!isDying) {
			isDying = true;
			// Activating the hierarchy lets BroadcastMessage reach inactive children, so each
			// component's OnDestroy cleanup runs before Destroy. isDying blocks repeat calls.
			gameObject.SetActiveRecursively(true);
			BroadcastMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject);
		}
	}

	protected override void InitProperties() {
		base.InitProperties();

		// Items without a configured class all share the empty-string class.
		exclusionClass = Properties.instance.Get(propertyKey + ".exclusionClass", "");
	}

	public virtual void Start() {
		if (properties != null) {
			originPosition = transform.position;
			originRotation = transform.rotation;
			AddToWorld();
		} else {
			UnityEngine.Debug.Log("WTF!?  This is a bug.  Probably a serious one.");
		}
	}
}
