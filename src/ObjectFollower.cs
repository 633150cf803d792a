/*
 * Chooses where a path-following unit goes next. It prefers the nearest usable target, then the
 * last target if it is still reachable ignoring range. Otherwise, once the unit reaches its
 * current cell, it picks a random target cell.
 */
using System.Collections.Generic;

public class ObjectFollower : SimplePathFollower {
	public UnityEngine.Vector2 debugNode;

	protected Target previousTarget;
	protected Target currentTarget;

	public override bool SlowAtTarget() {
		// Heading for a flag item makes the unit slow near its target.
		return(currentTarget is InventoryItem && (bool)((InventoryItem) currentTarget).properties[Property.IsFlag]);
	}

	public override Node GetTarget() {
		Target t = gridMgr.GetTargetFor(unit);
		Node best = null;
		if (t != null) {
			previousTarget = t;
			currentTarget = t;
			best = grid.GetNodeForPos(t.position);
		} else if (previousTarget != null && previousTarget.IsValidFor(unit, true)) {
			best = grid.GetNodeForPos(previousTarget.position);
			currentTarget = previousTarget;
		} else {
			// A new cell is picked only when the unit stands on its current one and that cell is
			// not itself a target.
			if (!targetNode.IsTarget() && targetNode == grid.GetNodeForPos(transform.position)) {
				List<Node> l = grid.GetPossibleTargets(targetNode);
				if (l.Count == 0) {
					UnityEngine.Debug.LogError("Had no targets for " + targetNode.GetX() + ", " + targetNode.GetY() + "!");
					best = targetNode;
				} else {
					// Random.Range returns a value below 1000000, and its remainder is a valid
					// index: 7 with 3 choices picks index 1.
					targetNode = l[UnityEngine.Random.Range(0, 1000000) % l.Count];
					best = targetNode;
				}
			} else {
				best = targetNode;
			}
			currentTarget = null;
		}

		debugNode = GetVec2ForNode(best);
		return(best);
	}

	public override void Respawn() {
		// Forgets the last target so a respawned unit does not resume its old chase.
		previousTarget = null;
		base.Respawn();
	}
}
