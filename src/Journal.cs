using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Debug counters of the Counter enum. The path finder adds to them and JournalManager shows them;
/// GetCounters hands out the live dictionary, so a caller that keeps it sees later increments.
/// Ticks are microseconds, so JournalManager's division by 1000 gives milliseconds.
/// </summary>
public static class Journal {
	private static Dictionary<Counter, long> counters = new Dictionary<Counter, long>();
	private static Stopwatch clock = Stopwatch.StartNew();

	public static void Incr(Counter c) {
		Incr(c, 1);
	}

	public static void Incr(Counter c, long amount) {
		if (counters.ContainsKey(c)) {
			counters[c] += amount;
		} else {
			counters[c] = amount;
		}
	}

	public static long TimestampTicks() {
		// TimeSpan ticks are 100 ns, so ten of them make a microsecond.
		return clock.Elapsed.Ticks / 10;
	}

	public static Dictionary<Counter, long> GetCounters() {
		return counters;
	}
}
