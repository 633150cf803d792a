/*
 * Gives the scene one access point for path requests. Start takes the path finder and its node
 * grid from the assigned GridManager. AddWork computes the path between two node indices at once
 * and passes it to the delegate before returning.
 */
using UnityEngine;
using PathFindingSupport;

public class PathFinderService : MonoBehaviour {
	private static PathFinderService s_instance = null;
	public static PathFinderService instance {
		get {
			if (s_instance == null) {
				s_instance = (PathFinderService) FindObjectOfType(typeof(PathFinderService));
			}
			return s_instance;
		}
	}
	
	public GridManager		gridMgr;
	
	protected PathFinder	finder;
	protected PathNodeGrid	pGrid;
	
	void Start() {
		finder = gridMgr.GetFinder();
		pGrid = finder.Grid;
	}
	
	public void AddWork(int src, int dst, PathFinderDelegate pfd) {
		NavPath np = finder.CalcPath(pGrid[src], pGrid[dst]);
		pfd.Invoke(np);
	}
}
