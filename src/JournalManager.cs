/*
 * Copies pathfinding counters from Journal into public int fields every frame, so they can be
 * watched on the component.
 */
using System.Collections.Generic;
using UnityEngine;

public class JournalManager : MonoBehaviour
{
	Dictionary<Counter, long>	counters;
		
	void Start() {
		// Each counter is touched with an increment of 0 before the dictionary is fetched, and
		// Update indexes these five keys directly.
		Journal.Incr(Counter.PathRequested, 0);
		Journal.Incr(Counter.PathReturnedFromCache, 0);
		Journal.Incr(Counter.PathCalculated, 0);
		
		Journal.Incr(Counter.PathfindingTicks, 0);
		Journal.Incr(Counter.PathConstructionTicks, 0);
		
		counters				= Journal.GetCounters();
	}

	void Update () {
		// Update does nothing until Start has stored the dictionary.
		if(counters == null) {
			return;
		}
		
		// The long counts are narrowed to int by a cast.
		PathRequested			= (int) counters[Counter.PathRequested];		// yikes
		PathReturnedFromCache	= (int) counters[Counter.PathReturnedFromCache];		// yikes
		PathCalculated			= (int) counters[Counter.PathCalculated];		// yikes
		
		// The tick counters are divided by 1000 before the int cast.
		PathfindingMS			= (int) (counters[Counter.PathfindingTicks] / 1000);
		PathConstructionMS		= (int) (counters[Counter.PathConstructionTicks] / 1000);
	}
	
	public int PathRequested				= 0;
	public int PathReturnedFromCache		= 0;
	public int PathCalculated				= 0;
	
	public int PathfindingMS				= 0;
	public int PathConstructionMS			= 0;
}
