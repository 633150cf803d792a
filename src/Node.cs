/*
 * Represents one grid cell: its coordinates, world bounds and centre, four neighbour links, flags
 * for whether actors or buildings may use it, and the building and actors on it. It also holds the
 * two paint values that Grid's flood fill writes. Setters lock the owning Grid, so they run one at
 * a time with Grid's locked operations. Adding or removing a building fires Grid callbacks only
 * when the cell was, or becomes, walkable, and adding or removing actors keeps
 * Grid.nodesWithActors in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Node {
	/// <summary>
	/// paint is the number of the last flood fill that reached this cell; currentPaint is the
	/// latest fill number stamped on it.
	/// </summary>
	private int x, y, paint, currentPaint;
	private float cost;
	private bool hasBuilding;
	private bool availableToActors;
	private bool availableToBuildings;
	private bool isTarget;
	private Vector3 min, max, pos;
	public enum Direction {
		Invalid = -1,
		/// <summary>
		/// Min and Max alias South and West so loops can cover all directions; the values 0 to 3
		/// index connections.
		/// </summary>
		South, Min=South, North, East, West, Max=West
	}
	private Node[] connections;
	private Grid grid;

	private GameObject currentBuilding;
	private List<RTSUnit> actors;


	public Node(Grid g, int xx, int yy, Vector3 mi, Vector3 ma) {
		grid = g;
		x = xx;
		y = yy;
		min = mi;
		max = ma;
		paint = 0;

		// The centre of the bounds: min (-25,-0.5,-20) and max (-20,0.5,-15) give (-22.5,0,-17.5).
		pos = ((max - min)/2) + min;
		availableToActors = true;
		availableToBuildings = true;
		isTarget = false;
		connections = new Node[4];
		actors = new List<RTSUnit>();
		cost = 1f;
	}

	public float GetCost() {
		return cost;
	}
	public void SetCost(float c) {
		cost = c;
	}
	public int GetCurrentPaint() {
		return currentPaint;
	}
	public void SetCurrentPaint(int v) {
		currentPaint = v;
	}
	public int GetPaint() {
		return paint;
	}
	public void SetPaint(int v) {
		paint = v;
	}

	public int GetX() {
		return x;
	}
	public int GetY() {
		return y;
	}
	public int GetIndex() {
		return grid.GetIndex(x, y);
	}

	public Vector3 GetMin() {
		return min;
	}
	public Vector3 GetMax() {
		return max;
	}
	public Vector3 GetPos() {
		return pos;
	}
	
	public bool IsTarget() {
		return isTarget;
	}
	public void SetIsTarget(bool val) {
		lock (grid) {
			isTarget = val;
		}
	}

	public bool ObstructsActors() {
		return !availableToActors;
	}
	public void SetObstructsActors(bool val) {
		lock (grid) {
			availableToActors = !val;
		}
	}

	public bool ObstructsBuildings() {
		return !availableToBuildings;
	}
	public void SetObstructsBuildings(bool val) {
		lock (grid) {
			availableToBuildings = !val;
		}
	}


	public List<RTSUnit> GetActors() {
		List<RTSUnit> garbage = new List<RTSUnit>();
		var hadNull = false;

		foreach (RTSUnit u in actors) {
			// For some reason this is throwing exceptions when
			// actors get destroyed.
			try {
				// Unity's overloaded == makes a destroyed unit's gameObject compare equal to null,
				// and touching a destroyed unit throws MissingReferenceException; both cases drop
				// the unit.
				if (u.gameObject == null) {
					garbage.Add(u);
				}
			} catch (System.NullReferenceException e) {
				Debug.Log("Got null stuff.  Hrm.");
				hadNull = true;
			} catch (UnityEngine.MissingReferenceException e) {
				garbage.Add(u);
			}
		}

		foreach (RTSUnit u in garbage) {
			actors.Remove(u);
		}

		if (hadNull) {
			// Plain null entries are removed by index, from the end, so that removals do not shift
			// the entries still to be checked.
			for (int i = actors.Count-1; i >= 0; --i) {
				if (actors[i] == null) {
					actors.RemoveAt(i);
				}
			}
		}
		
		// Returns the internal list itself, not a copy.
		return actors;
	}

	public bool CanAddBuilding() {
		return actors.Count == 0 && !hasBuilding && availableToBuildings && !isTarget;
	}
	public bool CanAddActor() {
		return !hasBuilding && availableToActors;
	}

	public void Add(Direction d, Node n) {
		connections[(int)d] = n;
	}

	public Node GetNeighbour(Direction d) {
		return connections[(int)d];
	}

	public bool HasBuilding() {
		return hasBuilding;
	}
	public void SetHasBuilding(bool val) {
		lock (grid) {
			hasBuilding = val;
		}
	}

	protected void DoAddBuilding(GameObject building) {
		hasBuilding = true;
		currentBuilding = building;
	}
	protected void DoRemoveBuilding() {
		hasBuilding = false;
		currentBuilding = null;
	}

	public void ReplaceBuilding(GameObject building) {
		if (hasBuilding) {
			currentBuilding = building;
		} else {
			Debug.LogError("Didn't have building, can't 'replace' it!");
		}
	}
	public void AddBuilding(GameObject building) {
		lock (grid) {
			var doCallback = true;
			// Walkability is read before the building is recorded, so the closing callback fires
			// only when the cell goes from walkable to blocked.
			if (!CanAddActor()) {
				doCallback = false;
			}
			// Any building already on the cell is replaced without a check.
			DoAddBuilding(building); 
			if (doCallback) {
				grid.PerformCallbacks(false, GetPos());
			}
		}
	}
	public void RemoveBuilding() {
		lock (grid) {
			DoRemoveBuilding();
			if (CanAddActor()) {
				grid.PerformCallbacks(true, GetPos());
			}
		}
	}

	public GameObject GetBuilding() {
		return currentBuilding;
	}

	/**
	 * This method does not check CanAddActor -- ensure that all callers
	 * consider this node to be targetable by actors!
	 */
	public void AddActor(RTSUnit actor) {
		lock (grid) {
			if (!actors.Contains(actor)) {
				// Target cells stay out of nodesWithActors, so units standing on a target are not
				// treated as start nodes.
				if (!grid.nodesWithActors.Contains(this) && !isTarget) {
					grid.nodesWithActors.Add(this);
				}
				actors.Add(actor);
			}
		}
	}

	public void RemoveActor(RTSUnit actor) {
		lock (grid) {
			if (actors.Contains(actor)) {
				actors.Remove(actor);
			}
			// Runs even when the actor was not present, so an empty node is always dropped from
			// the list.
			if (actors.Count == 0) {
				grid.nodesWithActors.Remove(this);
			}
		}
	}
}
