/*
 * Splits a world area centred on the origin into an xSize by ySize array of Node cells, links each
 * cell to its four neighbours, and converts between world positions, (x, y) coordinates and flat
 * indices. It records required routes from start nodes to targets. Before a building is placed,
 * CanReallyAddBuilding marks the candidate cells as built, flood-fills from each goal with
 * PaintBoard, and checks that every start node still gets the new paint. Paint numbers only grow,
 * so a node counts as reached only when its paint equals the latest value. Node invokes the
 * callbacks registered here when a cell opens or closes to movement.
 */
using UnityEngine;
using System.Collections.Generic;
using PathFinderDict = System.Collections.Generic.Dictionary<Node, System.Collections.Generic.List<Node> >;

public class Grid {
	/// <summary>
	/// Node.AddActor and Node.RemoveActor keep this list in step; nodes flagged as targets are
	/// never added to it.
	/// </summary>
	public List<Node> nodesWithActors;
	public List<Node> targets;

	/**
	 * Internally, only deal with this list.
	 */
	private Node[] grid;

	private int xSize, ySize, totalNodes;
	/// <summary>
	/// Number of the latest flood fill; PaintBoard increments it before each fill, so a value is
	/// never reused.
	/// </summary>
	private int currentPaint;
	/// <summary>
	/// Width of one cell in x and z, with the full grid height in y.
	/// </summary>
	private Vector3 nodeSize;
	private Vector3 min, max;

	/// <summary>
	/// Start node to target list for every route; explicitlyRequiredRoutes holds only the ones
	/// added as explicit.
	/// </summary>
	private Dictionary<Node, List<Node>> requiredRoutes;
	private Dictionary<Node, List<Node>> explicitlyRequiredRoutes;


	protected List<GridCallback> callbacks;
	/// <summary>
	/// Scratch list reused by PaintBoard and cleared at the start of each fill.
	/// </summary>
	private List<Node> visited;

	private List<Node> spawnPoints;

	/// <summary>
	/// size is the world size of the whole grid. The grid is centred on the world origin, where the
	/// GridManager object stands scaled to the same size, so with 10x8 nodes of 5 units min is
	/// (-25,-0.5,-20) and max (25,0.5,20); a node's centre lies at height 0. North is +y (+z in the
	/// world), East is +x.
	/// </summary>
	public Grid(int xSize, int ySize, Vector3 size) {
		this.xSize = xSize;
		this.ySize = ySize;
		totalNodes = xSize * ySize;
		currentPaint = 0;

		max = size * 0.5f;
		min = max * -1.0f;
		nodeSize = new Vector3(size.x / xSize, size.y, size.z / ySize);

		nodesWithActors = new List<Node>();
		targets = new List<Node>();
		requiredRoutes = new Dictionary<Node, List<Node>>();
		explicitlyRequiredRoutes = new Dictionary<Node, List<Node>>();
		callbacks = new List<GridCallback>();
		visited = new List<Node>();
		spawnPoints = new List<Node>();

		grid = new Node[totalNodes];
		for (int x = 0; x < xSize; ++x) {
			for (int y = 0; y < ySize; ++y) {
				Vector3 nodeMin = min + new Vector3(x * nodeSize.x, 0, y * nodeSize.z);
				// Nodes are stored column by column: index = x*ySize + y.
				grid[GetIndex(x, y)] = new Node(this, x, y, nodeMin, nodeMin + nodeSize);
			}
		}
		// Off the grid GetNode gives null, so edge nodes get no neighbour there.
		for (int x = 0; x < xSize; ++x) {
			for (int y = 0; y < ySize; ++y) {
				Node n = GetNode(x, y);
				n.Add(Node.Direction.South, GetNode(x, y-1));
				n.Add(Node.Direction.North, GetNode(x, y+1));
				n.Add(Node.Direction.East, GetNode(x+1, y));
				n.Add(Node.Direction.West, GetNode(x-1, y));
			}
		}
	}

	public int GetXSize() {
		return xSize;
	}
	public int GetYSize() {
		return ySize;
	}
	public int GetNumNodes() {
		return totalNodes;
	}

	public Node GetNode(int x, int y) {
		return GetNode(GetIndex(x, y));
	}

	public Node GetNode(GridObstruction v) {
		return GetNode(v.x, v.y);
	}


	public Vector3 GetSize() {
		return max-min;
	}

	public Vector3 GetCellSize() {
		// Unlike nodeSize, the y component here is fixed at 1.
		return new Vector3((max.x - min.x) / xSize, 1, (max.z - min.z) / ySize);
	}

	/// <summary>
	/// Strict lookups give -1 outside the half-open box [min, max). With min.x -25 and 5-unit
	/// cells, pos.x -12 translates to 13 and gives x = 2.
	/// </summary>
	public int GetIndexForPos(Vector3 pos, bool strict) {
		if (strict) {
			if (pos.x < min.x || pos.z < min.z || pos.x >= max.x || pos.z >= max.z) {
				return -1;
			}
		} else {
			// Non-strict lookups clamp to the bounds, so an off-map position maps to the nearest
			// edge cell; a position on max divides to the size, which is clamped to the last cell.
			pos.x = Mathf.Min(Mathf.Max(pos.x, min.x), max.x);
			pos.z = Mathf.Min(Mathf.Max(pos.z, min.z), max.z);
		}
		Vector3 translated = pos - min;
		// After the bounds check or clamp the translated values are non-negative, so the int cast
		// floors them.
		int x = (int)(translated.x / nodeSize.x),
			y = (int)(translated.z / nodeSize.z);
		if (!strict) {
			x = Mathf.Min(x, xSize - 1);
			y = Mathf.Min(y, ySize - 1);
		}
		return GetIndex(x, y);
	}

	/// <summary>
	/// For example, with ySize 8, (2,3) maps to 2*8+3 = 19, and GetPos turns 19 back into 19/8 = 2
	/// and 19-16 = 3.
	/// </summary>
	public int GetIndex(int x, int y) {
		if (x < 0 || x >= xSize || y < 0 || y >= ySize) {
			return -1;
		}
		return x*ySize + y;
	}
	public bool GetPos(int index, out int x, out int y) {
		if (index < 0 || index >= totalNodes) {
			x = -1;
			y = -1;
			return false;
		}

		x = index / ySize;
		y = index - (x * ySize);
		return true;
	}

	public Node GetNode(int index) {
		if (index < 0 || index >= totalNodes) {
			return null;
		} else return grid[index];
	}

	/// <summary>
	/// Repeated calls append the same target again. Both ends are closed to buildings. An explicit
	/// route also flags its end as a target, which blocks buildings there and lets paint pass
	/// through it.
	/// </summary>
	public void AddRequiredRoute(Node s, Node e, bool isExplicitRoute) {
		lock (this) {
			if (!requiredRoutes.ContainsKey(s)) {
				requiredRoutes[s] = new List<Node>();
			}
			if (isExplicitRoute && !explicitlyRequiredRoutes.ContainsKey(s)) {
				explicitlyRequiredRoutes[s] = new List<Node>();
			}
			requiredRoutes[s].Add(e);
			if (isExplicitRoute) {
				explicitlyRequiredRoutes[s].Add(e);
				e.SetIsTarget(true);
			}
			
			s.SetObstructsBuildings(true);
			e.SetObstructsBuildings(true);
		}
	}

	/// <summary>
	/// Returns the live dictionaries; the default gives the explicit routes only.
	/// </summary>
	public Dictionary<Node, List<Node>> GetRequiredRoutes(bool explicitRoutesOnly = true) {
		return (!explicitRoutesOnly) ? requiredRoutes : explicitlyRequiredRoutes;
	}

	public List<Node> GetPossibleTargets() {
		List<Node> possibleTargets = new List<Node>();
		// A target reached from several start nodes appears once per route.
		foreach (Node n in requiredRoutes.Keys) {
			foreach (Node t in requiredRoutes[n]) {
				possibleTargets.Add(t);
			}
		}
		return possibleTargets;
	}
	/// <summary>
	/// An unknown s gets an empty entry, which makes it a key of requiredRoutes and so a start node
	/// for CanReallyAddBuilding.
	/// </summary>
	public List<Node> GetPossibleTargets(Node s) {
		if (!requiredRoutes.ContainsKey(s)) {
			requiredRoutes[s] = new List<Node>();
		}
		return requiredRoutes[s];
	}

	/**
	 * For now, only consider routes from each spawner to each possible
	 * target.
	 * 
	 * This also means that buildings which block all movement will
	 * need to be declared as explicit routes to targets!
	 */
	public bool CanReallyAddBuilding(int x, int y, List<List<bool>> placementMask) {
		lock (this) {
			// placementMask must have at least one row. Row j maps to y+j and column i to x+i, so
			// (x, y) is the low corner.
			List<Node> nodes = new List<Node>(placementMask.Count * placementMask[0].Count);
			var maskedCells = 0;
			for (int i = 0; i < placementMask[0].Count; ++i) {
				for (int j = 0; j < placementMask.Count; ++j) {
					if (placementMask[j][i]) {
						Node n = GetNode(x+i, y+j);
						if (n != null) {
							nodes.Add(n);
						}
						maskedCells++;
					}
				}
			}
			// Any masked cell that falls off the grid rejects the placement.
			if (nodes.Count != maskedCells) {
				return false;
			}


			bool ret = true;
			var walkableCells = 0;
			foreach (Node node in nodes) {
				if (!node.CanAddBuilding()) {
					ret = false;
					break;
				}
				if (node.CanAddActor()) {
					walkableCells++;
				}
			}
			// If no covered cell is walkable now, the building cannot cut any route, so the flood
			// fill is skipped.
			if (ret && walkableCells > 0) {
				foreach (Node node in nodes) {
					// Cells are marked built only for this check, so that PaintNode treats them as
					// blocked; the loop below restores them on every path that gets here.
					node.SetHasBuilding(true);
				}
				Dictionary<Node, int> goals = new Dictionary<Node, int>();
				// The dictionaries act as sets, so each start node and each goal is checked once.
				Dictionary<Node, int> spawners = new Dictionary<Node, int>();
				foreach (Node spawner in nodesWithActors) {
					spawners[spawner] = 1;
				}
				foreach (Node spawner in requiredRoutes.Keys) {
					spawners[spawner] = 1;
				}
				foreach (Node spawner in spawners.Keys) {
					goals.Clear();
					foreach (RTSUnit ru in spawner.GetActors()) {
						if (ru != null && !goals.ContainsKey(ru.GetTarget()) && ru.GetTarget() != spawner) {
							goals[ru.GetTarget()] = 1;
						}
					}
					if (requiredRoutes.ContainsKey(spawner)) {
						foreach (Node target in requiredRoutes[spawner]) {
							goals[target] = 1;
						}
					}
					foreach (Node goal in goals.Keys) {
						PaintBoard(goal);
						// PaintBoard has just stamped every node with the new fill number. If it
						// went from 6 to 7, a start node with paint 7 was reached, and one still
						// holding an older value such as 5 is cut off.
						if (spawner.GetPaint() != spawner.GetCurrentPaint()) {
							ret = false;
							break;
						}
					}
				}
				foreach (Node node in nodes) {
					node.SetHasBuilding(false);
				}
			}
			return ret;
		}
	}

	public void AddCallback(GridCallback c) {
		lock (this) {
			if (!callbacks.Contains(c)) {
				callbacks.Add(c);
			}
		}
	}

	/// <summary>
	/// Node calls this while it holds the lock on the grid.
	/// </summary>
	public void PerformCallbacks(bool isOpening, Vector3 pos) {
		foreach (GridCallback c in callbacks) {
			c.Invoke(isOpening, pos);
		}
	}
	
	/// <summary>
	/// Non-strict by default, so off-map positions map to the nearest edge cell.
	/// </summary>
	public Node GetNodeForPos(Vector3 pos, bool strict = false) {
		return GetNode(GetIndexForPos(pos, strict));
	}

	/**
	 * Paint the board so we can see if a node is reachable.
	 * 
	 */
	public void PaintBoard(Node t) {
		// After the fill, every node's currentPaint is stamped with the new value, so paint equals
		// currentPaint only on nodes the fill reached.
		lock (this) {
			visited.Clear();
			PaintNode(t.GetX(), t.GetY(), ++currentPaint, visited);
			foreach (Node n in grid) {
				n.SetCurrentPaint(currentPaint);
			}
		}
	}

	protected void PaintNode(int x, int y, int newPaint, List<Node> visited) {
		Node n = GetNode(x, y);
		// Stops off the grid or at a node already painted in this pass.
		if (n == null || n.GetCurrentPaint() == newPaint) return;
		visited.Add(n);
		// Target cells carry paint even when blocked; paint spreads depth-first to the four
		// neighbours.
		if (n.IsTarget() || n.CanAddActor()) {
			n.SetPaint(newPaint);
			n.SetCurrentPaint(newPaint);
			PaintNode(x-1, y, newPaint, visited);
			PaintNode(x+1, y, newPaint, visited);
			PaintNode(x, y-1, newPaint, visited);
			PaintNode(x, y+1, newPaint, visited);
		}
	}

	public void AddSpawnPoint(int x, int y) {
		lock (this) {
			// Off the grid, GetNode gives null, and that null is added.
			spawnPoints.Add(GetNode(x, y));
		}
	}

	public List<Node> GetSpawnPoints() {
		return spawnPoints;
	}
}
