using UnityEngine;
using System.Collections.Generic;

namespace PathFindingSupport {
	// What do we need to track about a single node?
	// - Its min and max delimiters in 3D space
	// - The neighbours it has linearly (there are at most 4)
	// - The sort parameters (Heuristic, scoring)
	public class PathNode {
		/// <summary>
		/// Max is the number of directions and sizes the neighbour array. First is another name for
		/// North.
		/// </summary>
		public enum Directions : int {
			North,
			East,
			South,
			West,
			Max,
			First = North,
		};
		private Vector3			mMin, mMax;
		private int				mIndex;
		private int				mX;
		private int				mY;
		
		private bool			mPassable;
		private Node			mNode;
		
		private PathNode[]		mNeighbours;

		public PathNode(Node n, int index, int x, int y, Vector3 min, Vector3 max) {
			mMin		= min;
			mMax		= max;
			mIndex		= index;
			mX			= x;
			mY			= y;
			mNeighbours	= new PathNode[(int) Directions.Max];
			// Passability is captured here. It only changes when CheckNodeForObstacles is called.
			mPassable	= n.CanAddActor();
			mNode		= n;
		}
		
		public void CheckNodeForObstacles() {
			mPassable = mNode.CanAddActor();
		}
		
		public int Index {
			get { return mIndex; }
		}
		
		public int X {
			get { return mX; }
		}
		
		public int Y {
			get { return mY; }
		}
		
		public float Cost {
			get { return mNode.GetCost(); }
		}
		
		public Vector3 Min {
			get { return mMin; }
		}
		
		public Vector3 Max {
			get { return mMax; }
		}
		
		public Vector3 Size {
			get { return mMax - mMin; }
		}
		
		public Vector3 MidPnt {
			get { return Size * 0.5f + mMin; }
		}
		
		public void SetNeighbour(Directions direc, PathNode neighbour) {
			mNeighbours[(int) direc] = neighbour;
		}
		
		public PathNode GetNeighbour(Directions direc) {
			return mNeighbours[(int) direc];
		}
		
		public bool IsPassable {
			get { return mPassable; }
		}
	}
	
	/// <summary>
	/// Per-node A* state: H is the estimate, G the cost so far, F = G + H. Sorting is by F.
	/// </summary>
	public class PathNodeHeuristics : System.IComparable {
		// Heuristics parameters
		private float			mH;
		private float			mG;
		private float			mF;
		
		// The actual node we're calculating heuristics for
		private PathNode		mNode;
		
		// Parent is the node that came before me in a path linking back to the source
		private PathNodeHeuristics			mParent;
		
		private bool			mPassable;
		private bool			mIsOnOpenList;
		private bool			mIsOnClosedList;
		
		internal PathNodeHeuristics(PathNode node) {
			mNode = node;
		}
		
		internal PathNode Node {
			get { return mNode; }
		}
		
		internal PathNodeHeuristics Parent {
			get { return mParent; }
			set { 
				mParent = value; 
				// Setting the parent recomputes G from the parent's G. The parent's G must already
				// be correct.
				G = Cost + mParent.G;
			}
		}
		
		internal void Init(PathNodeHeuristics start, PathNodeHeuristics goal) {
			PathNode	psrcNode	= start.Node;
			PathNode	pdstNode	= goal.Node;
			PathNode	ph_node		= Node;
			
			float		dX			= ph_node.X - pdstNode.X;
			float		dY			= ph_node.Y - pdstNode.Y;
			
			// Manhattan distance. Example: node (3,4) with goal (0,0) gives H = 7.
			mH = Mathf.Abs(dX) + Mathf.Abs(dY);
			
			float		dX1			= psrcNode.X - pdstNode.X;
			float		dY1			= psrcNode.Y - pdstNode.Y;
			
			// Cross-product tie-breaker. It adds a little to H the further the node lies from the
			// straight start-to-goal line, which favours straighter routes among equal costs.
			float		cross		= Mathf.Abs(dX * dY1 - dX1 * dY);
			
			mH 						+= cross * 0.001f;
			// G is set through its property so that F is recalculated together with H.
			G 						= Cost;
			mParent					= null;
			mIsOnClosedList			= false;
			mIsOnOpenList			= false;
		}
		
		internal bool IsOnOpenList {
			get { return mIsOnOpenList; }
			set { mIsOnOpenList = value; }
		}
		
		internal bool IsOnClosedList {
			get { return mIsOnClosedList; }
			set { mIsOnClosedList = value; }
		}

		internal float Cost {
			get { return mNode.Cost; }
		}
		
		internal float F {
			get { return mF; }
		
		}
		
		internal float G {
			get { return mG; }
			set { mG = value; mF = mG + mH; }
		}
		
		internal float H {
			get { return mH; }
		}
		
		/// <summary>
		/// Equal F falls back to comparing hash codes, so different nodes with the same F can both
		/// stay in the tree set.
		/// </summary>
		public int CompareTo(object otherObj) {
			PathNodeHeuristics	h	= (PathNodeHeuristics) otherObj;
			float				f	= F - h.F;
			
			if (f == 0) {
				int				ret	= this.GetHashCode().CompareTo(h.GetHashCode());
				if (ret == 0) { return 0; }
				if (ret < 0) { return -1; }
				return 1;
			}
			
			if (f < 0) {
				return -1;
			}
			return 1;
		}
	}
	
	/// <summary>
	/// Nodes are stored column by column. For example, with height 10, (2,3) has index 23.
	/// </summary>
	public class PathNodeGrid {
		// Contained data
		private PathNode[]		mNodes;
		private int				mWidth;
		private int				mHeight;
		private int				mTotalNodes;
		
		private Vector3			mNodeSize;
		
		private Vector3			mMin;
		private Vector3			mMax;
		
		/// <summary>
		/// One PathNode per grid node, with the same index, coordinates and bounds, linked to its
		/// four neighbours (North is +y, as in the Grid).
		/// </summary>
		public PathNodeGrid(Grid grid) {
			mWidth				= grid.GetXSize();
			mHeight				= grid.GetYSize();
			mTotalNodes			= grid.GetNumNodes();
			mNodeSize			= grid.GetCellSize();
			mNodes				= new PathNode[mTotalNodes];
			
			for (int x = 0; x < mWidth; ++x) {
				for (int y = 0; y < mHeight; ++y) {
					Node	n		= grid.GetNode(x, y);
					int		idx		= GetIndex(x, y);
					mNodes[idx]		= new PathNode(n, idx, x, y, n.GetMin(), n.GetMax());
				}
			}
			
			// The grid's bounds are those of its first and last node.
			mMin				= mNodes[0].Min;
			mMax				= mNodes[mTotalNodes - 1].Max;
			
			// Off the grid the indexer gives null, so edge nodes get no neighbour there.
			for (int x = 0; x < mWidth; ++x) {
				for (int y = 0; y < mHeight; ++y) {
					PathNode	pn	= this[x, y];
					pn.SetNeighbour(PathNode.Directions.North, this[x, y + 1]);
					pn.SetNeighbour(PathNode.Directions.East, this[x + 1, y]);
					pn.SetNeighbour(PathNode.Directions.South, this[x, y - 1]);
					pn.SetNeighbour(PathNode.Directions.West, this[x - 1, y]);
				}
			}
		}
		
		// Methods
		private int GetIndex(int x, int y) {
			// A coordinate out of range gives -1, and the indexer turns that into null.
			if (x < 0 || x >= mWidth) {
				return -1;
			}
			
			if (y < 0 || y >= mHeight) {
				return -1;
			}
			
			return (x * mHeight + y);
		}
		
		internal int NumNodes {
			get { return mTotalNodes; }
		}
		
		public PathNode this[int x, int y] {
			get {
				return this[GetIndex(x, y)];
			}
		}

		public PathNode this[int idx] {
			get {
				if (idx < 0 || idx >= mTotalNodes) {
					return null;
				}
				return mNodes[idx];
			}
		}
		
		public PathNode GetNodeForPos(Vector3 pos) {
			// The position is clamped to the grid bounds. A position on the max edge divides to
			// width or height, which is clamped to the last node.
			pos.x	= Mathf.Min(Mathf.Max(pos.x, mMin.x), mMax.x);
			pos.z	= Mathf.Min(Mathf.Max(pos.z, mMin.z), mMax.z);
			
			Vector3	shift = pos - mMin;
			int		x = Mathf.Min((int)(shift.x / mNodeSize.x), mWidth - 1);
			int		z = Mathf.Min((int)(shift.z / mNodeSize.z), mHeight - 1);
			
			return this[x, z];
		}
	}
	
	public class NavPathPoint {
		private NavPathPoint	mNext;
		private PathNode		mNode;
		
		internal NavPathPoint(PathNode h) {
			mNode = h;
		}
		
		public NavPathPoint Next {
			get { return mNext; }
			set { mNext = value; }
		}
		
		public PathNode Node {
			get { return mNode; }
		}
	}
	
	/// <summary>
	/// A path stored as an array running from start to goal, with a node lookup used for cache
	/// invalidation.
	/// </summary>
	public class NavPath {
		private NavPathPoint[]		mData;
		private int					mNumNodes;
		private PathNodeGrid		mGrid;
		Dictionary<PathNode, NavPathPoint>	lookupTable = new Dictionary<PathNode, NavPathPoint>();
		
		internal NavPath(PathNodeGrid grid, PathNodeHeuristics goal) {
			mGrid 		= grid;
			
			PathNodeHeuristics	ptr	= goal;
			mNumNodes				= 0;
			
			// The first pass counts the parent chain so the array can be sized. The second pass
			// fills the array backwards and links each point to the one after it.
			while (ptr != null) {
				mNumNodes++;
				ptr = ptr.Parent;
			}
			
			mData					= new NavPathPoint[mNumNodes];
			
			ptr						= goal;
			int			cntr		= 0;
			while (ptr != null) {
				int				idx			= mNumNodes - cntr - 1;
				PathNode		node		= ptr.Node;
				mData[idx]					= new NavPathPoint(node);
				lookupTable[node]			= mData[idx];
				if (idx < mNumNodes - 1) {
					mData[idx].Next			= mData[idx + 1];
				}
				
				ptr = ptr.Parent;
				cntr++;
			}
		}
		
		public NavPathPoint this[int i] {
			get { return mData[i]; }
		}
		
		// Really primarily for testing of reconstituted nav paths
		private NavPathPoint this[PathNode pn] {
			get {
				if (! Contains(pn)) {
					return null;
				}
				return lookupTable[pn];
			}
		}
		
		internal bool Contains(PathNode node) {
			return lookupTable.ContainsKey(node);
		}
		
		public NavPathPoint GetPointForPos(Vector3 pos) {
			return this[mGrid.GetNodeForPos(pos)];
		}
		
		public int NumNodes {
			get { return mNumNodes; }
		}
	}

	/// <summary>
	/// A* over a shared heuristics array, one entry per node. Because the state is shared, only one
	/// search can run at a time.
	/// </summary>
	public class PathFinder {
		private PathNodeGrid		mGrid;
		
		// "Fast cache" of the heuristics per node
		private PathNodeHeuristics	mGoal;
		private PathNodeHeuristics	mStart;
		private PathNodeHeuristics[]mHeuristics;
		
		// Keeps pointers to a List.
		private OpenList			mOpenList;
		
		// Meta-counters
		private int					numNodes;
		/// <summary>
		/// Opening a cell clears the whole cache, because any path might now be shorter. Closing a
		/// cell only drops the paths that touch it.
		/// </summary>
		private bool				openingInvalidation;
		
		private Dictionary<int, PathNode> invalidations = new Dictionary<int, PathNode>();
		
		private PathCache			cache;

		
		public PathFinder(PathNodeGrid grid) {
			mGrid				= grid;
			numNodes			= mGrid.NumNodes;
			cache				= new SimplePathCache();
			
			// Allocate LOTS of PathNodes for the Heuristics array
			mHeuristics = new PathNodeHeuristics[numNodes];
			for (int i = 0; i < numNodes; ++i) {
				mHeuristics[i] = new PathNodeHeuristics(mGrid[i]);
			}
			
			// Select the type of OpenList [sortable] we'll use
			mOpenList = new RedBlackOpenList();
		}
		
		public void PerformInvalidations() {
			// A pending opening clears everything and makes the closed-cell invalidations queued
			// beside it unnecessary.
			if (openingInvalidation) {
				cache.Clear();
				invalidations.Clear();
				openingInvalidation = false;
			}
			else if (invalidations.Keys.Count > 0) {
				// Checks every source and destination pair, so this costs the number of nodes
				// squared on top of the cache lookups.
				for (int src = 0; src < numNodes; ++src) {
					for (int dst = 0; dst < numNodes; ++dst) {
						if (invalidations.ContainsKey(src) || invalidations.ContainsKey(dst)) {
							// An endpoint key matches both src and dst by node index.
							if (cache[src, dst] != null) {
								cache[src, dst] = null;
								continue;
							}
						}
						if (cache[src, dst] != null) {
							foreach (PathNode pn in invalidations.Values) {
								if (cache[src, dst] != null && cache[src, dst].Contains(pn)) {
									cache[src, dst] = null;
								}
							}
						}
					}
				}
				invalidations.Clear();
			}
		}
		
		public void InvalidateCache(bool isOpening, PathNode pn) {
			if (isOpening) {
				openingInvalidation = true;
			}
			else {
				invalidations[pn.Index] = pn;
			}
		}
		
		public PathNodeGrid Grid {
			get { return mGrid; }
		}
		
		private PathNodeHeuristics GetNeighbour(PathNodeHeuristics h, PathNode.Directions direc) {
			PathNode	currentNode = h.Node;
			PathNode	neighbour = currentNode.GetNeighbour(direc);
			if (neighbour == null) {
				return null;
			}
			
			return GetHeuristicsForNode(neighbour);
		}
		
		private PathNodeHeuristics GetNode(int x, int y) {
			return GetHeuristicsForNode(mGrid[x, y]);
		}
		
		private PathNodeHeuristics GetHeuristicsForNode(PathNode node) {
			return mHeuristics[node.Index];
		}
		
		public NavPath CalcPath(PathNode start, PathNode goal) {
			Journal.Incr(Counter.PathRequested);
			long			start_t = Journal.TimestampTicks();
			NavPath			navPath = cache[start.Index, goal.Index];
			
			if (navPath != null) {
				long		end_t = Journal.TimestampTicks();
				Journal.Incr(Counter.PathfindingTicks, end_t - start_t);
				Journal.Incr(Counter.PathReturnedFromCache);
				return navPath;
			}
			Journal.Incr(Counter.PathCalculated);

			mStart				= GetHeuristicsForNode(start);
			mGoal				= GetHeuristicsForNode(goal);
			
			int			idx;
			
			// Every node is reset for each new search, not only the ones it visits.
			for (idx = 0; idx < numNodes; idx++) {
				CalcH(mStart, mGoal, mHeuristics[idx]);
			}
			
			mOpenList.Clear();
			PathNodeHeuristics start_h = GetHeuristicsForNode(start);
			// The start node's G is set from the goal's cost. ProcessNode's note relies on this
			// start value.
			start_h.G			= mGoal.Cost;

			mOpenList.Add(start_h);
			
			// Bootstrap the current pointer
			PathNodeHeuristics	current	= start_h;
			bool				success;
			
			do {
				// Process the current node
				success			= ProcessNode(current, goal);
				
				// If not successful and there are no more candidate paths, we clearly fail
				if (! success) {
					if (mOpenList.Count > 0) {
						current	= mOpenList.First;
					}
					else {
						// An empty open list ends the loop with success set to true. The goal
						// check below then leaves navPath null.
						success	= true;
					}
				}
			} while (! success);
			
			long		first_end_t = Journal.TimestampTicks();
			Journal.Incr(Counter.PathfindingTicks, first_end_t - start_t);
			
			// current is the last node processed, and it equals the goal only when the search
			// reached it.
			if (current != null && current.Node.Index == mGoal.Node.Index) {
				navPath = new NavPath(mGrid, mGoal);
			}
			
			// Track the cost of building this NavPath
			if (navPath != null) {
				cache[start.Index, goal.Index]		= navPath;
				
				int				numNodes			= navPath.NumNodes;

				int				endIdx				= mGoal.Node.Index;
				// Each later point on the path also gets a cache entry for its own trip to the
				// same goal. These entries share the same NavPath object, which still begins at
				// the original start.
				for (int i = 1; i < numNodes; ++i) {
					// Insert each item along the path towards the goal
					// Yes, this means we waste the original cache position of the path
					// from start to former goal
					cache[navPath[i].Node.Index, endIdx]
														= navPath;
				}
			}
			
			long		second_end_t = Journal.TimestampTicks();
			Journal.Incr(Counter.PathConstructionTicks, second_end_t - first_end_t);
			
			return navPath;
		}
		
		private bool ProcessNode(PathNodeHeuristics h, PathNode goal) {
			// NOTE - Since we mark our source node to the cute "Cost"
			// heuristics, if it is the last node along the entire path to the goal,
			// it will eventually be processed and rise to the top of the open list.
			// The subsequent ProcessNode() will cause an infinite loop because it
			// will _not_ be on the open list, and the calcmaxpossiblef will evaluate
			// to less than its heuristics.F.
			
			// So we need to check ourselves whether the node we're about to process
			// is the goal node and bail.
			
			if (h.Node.Index == goal.Index) {
				return true;
			}
			
			// Remove the current node (the best one) from the open list
			mOpenList.Remove(h);
			
			// For each neighbor
			for (PathNode.Directions direc = PathNode.Directions.North; direc < PathNode.Directions.Max; direc++) {
				PathNodeHeuristics	neighbour;
				
				// Only interested in those who are valid neighbors
				// Also, we consider "impassable" squares to be invalid since we can't travel
				// through them.
				if ((neighbour = GetNeighbour(h, direc)) != null && 
					neighbour.Node.IsPassable && ! (neighbour.IsOnClosedList)) {
					
					// If we've already seen it and its on the Open list
					if (neighbour.IsOnOpenList) {
						// Check to see if this is a cheaper route, and then update the
						// parent and costs
						float		pathCost	= h.G + neighbour.Cost + neighbour.H;
						float		currCost	= neighbour.F;
						if (currCost > pathCost) {
							// The node is not re-keyed within the tree set before its F changes.
							neighbour.Parent = h;
							mOpenList.Update(neighbour);
						}
						// Otherwise ... no worry!
					}
					// If we haven't seen it yet, sort it in, and set me as the parent
					else {
						neighbour.Parent = h;
						mOpenList.Add(neighbour);
					}
				}
			}
			
			return false;
		}
		
		private void CalcH(PathNodeHeuristics start, PathNodeHeuristics goal, PathNodeHeuristics current) {
			current.Init(start, goal);
		}
		
		private PathNodeHeuristics GetNodeForPos(Vector3 pos) {
			PathNode	n		= mGrid.GetNodeForPos(pos);
			if (n == null) {
				return null;
			}
			
			return GetHeuristicsForNode(n);
		}
	}
}
