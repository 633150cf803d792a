/*
 * Keeps a unit's goal, grid place and end of life. Targeting defers to the Navigator when one is
 * set, and otherwise picks and caches a random goal reachable from the spawn point. The unit stays
 * registered on the node at lastPositionOnGrid and moves only when its cell index changes. Victory
 * costs the player a life, then respawns or removes the unit. Death takes it off the grid and
 * sinks the corpse over corpseFadeTime before self-destructing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RTSUnit : RTSEntity
{

	public GameObject carryNode;
	public bool respawnOnVictory;
	public bool isImmobile;
	public bool isDummy;
	public bool isNotObstructor;
	public Navigator ai;
	public float corpseFadeTime = 2.0f;
	public float sinkDistance = 1.0f;

	protected bool isVictorious = false;
	protected float elapsedFadeTime;
	protected Vector3 originalCorpsePosition;

	private Node selectedTarget;
	protected Vector3 lastPositionOnGrid;

	public void SetInitialTarget(Node n, bool jumpToOrientation) {
        if (ai != null) {
            ai.SetInitialTarget(n, jumpToOrientation);
        }
	}

	public void SetTarget(Node n, bool jumpToOrientation) {
        if (ai != null) {
            ai.SetTarget(n, jumpToOrientation);
        }
	}

	public void ResetState() {
        if (ai != null) {
            ai.ResetState();
        }
	}

	public Node GetTarget() {
        if (ai != null) {
            return ai.GetTarget();
        }
		else {
			// Chosen once and cached; if no target is found it stays null, the error is logged and
			// the search runs again on the next call.
			if (selectedTarget == null) {
				Grid g = GridManager.grid;
				Node spawn = g.GetNodeForPos(GetSpawnPoint());
				List<Node> targets = g.GetPossibleTargets(spawn);
				if (targets.Count == 0) {
					// We're on a mesa somewhere, so we need to find a target
					// that gets us off.
					Dictionary<Node, List<Node>> allTargets = g.GetRequiredRoutes(false);
					// Takes the first non-empty list in the dictionary's enumeration order,
					// whichever start node it belongs to.
					foreach (List<Node> possibleTargets in allTargets.Values) {
						if (possibleTargets.Count > 0) {
							targets = possibleTargets;
							break;
						}
					}
				}
				
				if (targets.Count > 0) {
					// Random.Range with ints excludes the upper bound, so the index always falls
					// within the list.
					selectedTarget = targets[UnityEngine.Random.Range(0, targets.Count)];
				} else {
					Debug.LogError("Couldn't find a target node!");
				}
			}
			return selectedTarget;
		}
	}

	public override bool IsActive() {
		return isAlive && !isVictorious;
	}

	public void Victory() {
		// Tell each inventory item.
		for (int i = inventory.Count - 1; i >= 0; i--) {
			InventoryItem item = inventory[i];
			inventory.Remove(item);
			item.OnVictory();
		}

		
		Player.instance.DeductLife();

		RemoveFromGrid();
		if (respawnOnVictory) {
			Respawn();
		} else {
			// We don't want to reward any points.
			isScorable = false;
			SelfDestruct();
		}
	}

	public override void OnStart () {
		base.OnStart();
		if (isDummy && !isNotObstructor) {
			// We need to try to become an obstructor.
			GridManager.grid.GetNodeForPos(transform.position).AddActor(this);
			// Recording this position lets RemoveFromGrid later find the same node the unit was
			// added to.
			lastPositionOnGrid = transform.position;
		}
	}

	public override void Respawn() {
		if (ai != null) {
			ai.Respawn();
		}
		isVictorious = false;
		elapsedFadeTime = 0;
		base.Respawn();
	}

	public override void ShowInspector(bool editable) {
		if (!isImmortal) {
			GUILayout.BeginHorizontal();
			GUILayout.Label(GetMsg("Health"), "leftlabel");
			GUILayout.FlexibleSpace();
			GUILayout.Label(currentHealth.ToString("f0") + " / " + AttributeLabel(attributes.Value(Attr.Health), attributes.Base(Attr.Health)), "rightlabel");
			GUILayout.EndHorizontal();
		}

		if (attributes.Has(Attr.MovementRate)) {
			GUILayout.BeginHorizontal();
			GUILayout.Label(GetMsg("Speed"), "leftlabel");
			GUILayout.FlexibleSpace();
			GUILayout.Label(AttributeLabel(attributes.ValueAsFloat(Attr.MovementRate), attributes.BaseAsFloat(Attr.MovementRate)), "rightlabel");
			GUILayout.EndHorizontal();
		}

		if (owner == Player.instance.gameObject || !editable) {
			if (!editable) {
				GUILayout.BeginHorizontal();
				GUILayout.Label(GetMsg("Cost"), "leftlabel");
				GUILayout.FlexibleSpace();
				GUILayout.Label(CostLabel(this), "rightlabel");
				GUILayout.EndHorizontal();
			}
		}

		ShowResistances(attributes);

		if (hasFlag) {
			GUILayout.Label(GetMsg("HasFlag"), "dangerlabel");
		}

		GUILayout.Label(GetMsg("Description"));
		DisplayEnchantments();
	}
	
	public void Update () {
		if (!isAlive) {
			// We need to do our corpse fading.
			elapsedFadeTime += Time.deltaTime;
			// Depth grows linearly to sinkDistance; e.g. corpseFadeTime 2, sinkDistance 1 and 1
			// second elapsed put the corpse 0.5 below where it died, along its own down axis.
			float sinkDepth = elapsedFadeTime / corpseFadeTime * sinkDistance;
			transform.position = originalCorpsePosition + (transform.up * -1 * sinkDepth);
			if (elapsedFadeTime >= corpseFadeTime) {
				SelfDestruct();
			}
		}
	}

	public override void OnDestroy () {
		MetaSpawner.IncrDeSpawns(this);
		base.OnDestroy();
	}

	public override bool CanAddItem(InventoryItem i) {
		return !isDummy && base.CanAddItem(i);
	}

	public override bool CanEnchant(Spell s) {
		return !isDummy && base.CanEnchant(s);
	}

	public override void OnDeath() {
		// If we are on a navigator, we need to disable it.
		if (ai != null) {
			ai.enabled = false;
		}
		RemoveFromGrid();
		// Saved after leaving the grid so Update sinks the corpse from the spot where it died.
		originalCorpsePosition = transform.position;
		base.OnDeath();
	}

	public void RemoveFromGrid() {
		// Uses the last registered position, not the current one, because that is the node the
		// unit was added to.
		RemoveFromGrid(lastPositionOnGrid);
	}

	public void AddToGrid() {
		AddToGrid(transform.position);
	}
	

	protected void RemoveFromGrid(Vector3 pos) {
		GridManager.grid.GetNodeForPos(pos).RemoveActor(this);
	}

	protected void AddToGrid(Vector3 pos) {
		// Until a position has been recorded, lastPositionOnGrid holds Vector3.zero, so the old
		// index is the cell containing the origin.
		int lastPos = GridManager.grid.GetIndexForPos(lastPositionOnGrid, false);
		int nextPos = GridManager.grid.GetIndexForPos(pos, false);
		// Within the same cell nothing changes, lastPositionOnGrid included.
		if (nextPos != lastPos) {
			// They are different! We should update.
			Node lastNode = GridManager.grid.GetNode(lastPos);
			Node nextNode = GridManager.grid.GetNode(nextPos);
			lastNode.RemoveActor(this);
			nextNode.AddActor(this);
			lastPositionOnGrid = pos;
		}
	}
}
