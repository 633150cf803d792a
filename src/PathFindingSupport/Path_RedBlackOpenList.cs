/*
 * Holds the A* open list in a C5 TreeSet ordered by PathNodeHeuristics.CompareTo, with the lowest
 * F first. Add and Remove keep each node's open and closed flags in step with the set.
 */
using UnityEngine;
using C5;

namespace PathFindingSupport {
	public interface OpenList {
		void Clear();
		void Add(PathNodeHeuristics pnh);
		int Count {
			get;
		}
		PathNodeHeuristics First {
			get;
		}
		void Update(PathNodeHeuristics pnh);
		void Remove(PathNodeHeuristics pnh);
	}

	class RedBlackOpenList : OpenList {
		TreeSet<PathNodeHeuristics>		sortedLookup;
		
		public RedBlackOpenList() {
			sortedLookup = new TreeSet<PathNodeHeuristics>();
		}
		
		public void Clear() {
			sortedLookup.Clear();
		}
		
		public void Add(PathNodeHeuristics pnh) {
			// FindOrAdd returns true when an entry that compares equal is already present; that
			// case is logged and the editor is paused.
			bool existing = sortedLookup.FindOrAdd(ref pnh);
			if (existing) {
				Debug.LogError("Gah!  Collision!");
				Debug.Break();
			}
			pnh.IsOnOpenList = true;
			pnh.IsOnClosedList = false;
		}
		
		public int Count {
			get { return sortedLookup.Count; }
		}
		
		public PathNodeHeuristics First {
			get { 
				if (sortedLookup.Count > 0) {			
					// Reading First removes the lowest-F entry, so each read lowers Count by one.
					return sortedLookup.DeleteMin();
				}
				
				return null;
			}
		}
		
		public void Update(PathNodeHeuristics pnh) {
			sortedLookup.Update(pnh);
		}
		
		public void Remove(PathNodeHeuristics pnh) {
			// Only nodes flagged as open are taken out of the tree, but every node passed in ends
			// up marked closed.
			if (pnh.IsOnOpenList) {
				sortedLookup.Remove(pnh);
				pnh.IsOnOpenList = false;
			}
			pnh.IsOnClosedList = true;
		}
	}
}
