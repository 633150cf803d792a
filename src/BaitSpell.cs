/*
 * Keeps a bait object in play for the spell's lifetime. Casting shows a hidden child visual, puts
 * its unit on the grid and keeps its BaitItem. Update lifts the visual in while casting and sinks
 * it out during the post phase. A target is refused when no path from it reaches any goal.
 */
using UnityEngine;

public class BaitSpell : Spell {

	public GameObject visualTemplate;
	public float sinkDistance;

	protected Node node;
	protected BaitItem bi;

	public override void SilenceEffects() {
        base.SilenceEffects();
		visualTemplate.SetActiveRecursively(false);
	}

	public override void OnCast() {
		node = GridManager.grid.GetNodeForPos(transform.position, true);
		Transform t = visualTemplate.transform;
		Vector3 lp = t.localPosition;
		Vector3 sink = new Vector3(0, sinkDistance, 0);
		// Starts the visual sinkDistance below its resting height, the same point Update's casting
		// animation begins from.
		t.localPosition = lp - sink;
		visualTemplate.SetActiveRecursively(true);
		RTSUnit blueprint = (RTSUnit)visualTemplate.GetComponent(typeof(RTSUnit));
		blueprint.AddToGrid();
		bi = (BaitItem)visualTemplate.GetComponent(typeof(BaitItem));
		base.OnCastEnd();
	}

	public override bool IsTargetValid(RTSEntity e) {
		// We need to see if any of the goals are still accessible.
		return base.IsTargetValid(e) && CheckPathsToTargets(e);
	}

	/// <summary>
	/// Returns true as soon as one path from the entity's cell to any possible target is found, and
	/// false when there are no possible targets. The start and end cells are looked up by position
	/// in the finder's own grid.
	/// </summary>
	public bool CheckPathsToTargets(RTSEntity e) {
		// We need to make sure we aren't trapping anyone.
		GridManager gm = GridManager.instance;
		PathFindingSupport.PathNode fromNode = gm.GetFinder().Grid.GetNodeForPos(e.transform.position);
        bool canReachOne = false;
		foreach (Node destNode in GridManager.grid.GetPossibleTargets()) {
			PathFindingSupport.PathNode finalNode = gm.GetFinder().Grid.GetNodeForPos(destNode.GetPos ());
			PathFindingSupport.NavPath path = gm.GetFinder().CalcPath(fromNode, finalNode);
			if (path != null) {
				canReachOne = true;
				break;
			}
		}
		return canReachOne;
	}

	public override void OnDestroy () {
		if (bi != null) {
			bi.SelfDestruct();
		}
		base.OnDestroy();
	}

	public override void Update () {
		float y;
		if (spellState == SpellState.Casting) {
			if (visualTemplate != null) {
				// Rises from -sinkDistance to 0 as casting runs; e.g. sinkDistance 2, duration 4
				// and elapsed 1 give y = -(3/4)*2 = -1.5.
				y = -((GetCastingDuration() - elapsedTime) / GetCastingDuration()) * sinkDistance;
				visualTemplate.transform.localPosition = new Vector3(visualTemplate.transform.localPosition.x, y, visualTemplate.transform.localPosition.z);
			}
		} else if (spellState == SpellState.Post) {
			if (visualTemplate != null) {
				// Reverses the rise, so y falls from 0 to -sinkDistance over the post duration.
				y = -(elapsedTime / GetPostDuration()) * sinkDistance;
				visualTemplate.transform.localPosition = new Vector3(visualTemplate.transform.localPosition.x, y, visualTemplate.transform.localPosition.z);
			}
		} else if (spellState == SpellState.Ongoing) {
			if (visualTemplate == null) {
				State = SpellState.Fizzle;
			}
		}
		base.Update ();
	}

}
