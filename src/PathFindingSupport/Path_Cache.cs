/*
 * Stores paths by source and destination index in a dictionary of dictionaries, one inner
 * dictionary per source. Reading a pair that was never stored gives null. Writing creates the
 * inner dictionary when needed, and writing null keeps the key with a null value.
 */
using System.Collections.Generic;

namespace PathFindingSupport {
	public interface PathCache {
		NavPath this[int src, int dest] {
			get;
			set;
		}
		
		void Clear();
	}
	
	class SimplePathCache : PathCache {
		Dictionary<int, Dictionary<int, NavPath>>		cache;
		
		public SimplePathCache() {
			cache = new Dictionary<int, Dictionary<int, NavPath>>();
		}
		
		public NavPath this[int x, int y] {
			get {
				NavPath		np = null;
				if (cache.ContainsKey(x)) {
					Dictionary<int, NavPath> ydims = cache[x];
					if (ydims.ContainsKey(y)) {
						np = ydims[y];
					}
				}
				return np;
			}
			set {
				if (! cache.ContainsKey(x)) {
					cache[x] = new Dictionary<int, NavPath>();
				}
				cache[x][y] = value;
			}
		}
		
		public void Clear() {
			cache.Clear();
		}
	}
}
