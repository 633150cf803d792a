using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds every wave (Spawner) of the scene at start, hands the first wave of the chain to the
/// Player, updates the waves that are running, and counts the creeps alive so that no more than
/// maxBaddiesAlive are on the field. The game is won once every wave of the chain has released all
/// its creeps and none is left alive; a chain that loops forever is never won.
/// </summary>
public class MetaSpawner : MonoBehaviour {
	public int					maxBaddiesAlive = 100;

	private static MetaSpawner	s_Instance;

	/// <summary>
	/// Creeps released and not yet destroyed. Static because a creep reports its end from
	/// OnDestroy, which also runs while the scene is torn down; Start empties it for each level.
	/// </summary>
	private static List<RTSUnit> liveBaddies = new List<RTSUnit>();

	protected Spawner[]			spawners;
	protected List<Spawner>		runningWaves = new List<Spawner>();
	protected Spawner			firstWave;
	protected int				totalWaves;

	private PauseCallback		pc = null;
	private string				localName = "";
	private bool				isStarted = false;

	public static MetaSpawner Instance {
		get {
			if (s_Instance == null) {
				s_Instance = (MetaSpawner) FindObjectOfType(typeof(MetaSpawner));
			}
			return s_Instance;
		}
	}

	protected PauseCallback GetPauseCallback() {
		if (pc == null) {
			pc = new PauseCallback(
				delegate(bool userPauseState, bool metaPauseState) {
					if (this == null || this.gameObject == null) {
						if (Application.isEditor) {
							Debug.Log("MetaSpawner(" + localName + ").PauseCallback:  This REALLY should NOT have happened!");
						}
						PauseState.RemovePauseCallback(pc);
						return;
					}
					if (userPauseState == true || metaPauseState == true) {
						enabled = false;
					}
					else {
						enabled = true;
					}
				}
			);
		}
		localName = name;
		return pc;
	}

	public void Start() {
		if (! isStarted) {
			isStarted = true;
			liveBaddies.Clear();
			PauseState.AddPauseCallback(GetPauseCallback());

			spawners = (Spawner[]) FindObjectsOfType(typeof(Spawner));
			firstWave = FindFirstWave();
			totalWaves = CountWaves(firstWave);
			// Set before the waves are built, so a wave with autoStart takes over as it goes.
			Player.instance.CurrentWave = firstWave;
			Player.instance.TotalWaves = totalWaves;

			foreach (Spawner s in spawners) {
				s.Init();
			}
		}
	}

	public virtual void OnDestroy() {
		PauseState.RemovePauseCallback(GetPauseCallback());
	}

	/// <summary>
	/// The wave no other wave leads to; of several, the lowest waveID. If every wave is led to (the
	/// chain loops back to its start), the lowest waveID.
	/// </summary>
	protected Spawner FindFirstWave() {
		List<Spawner> heads = new List<Spawner>(spawners);
		foreach (Spawner s in spawners) {
			if (s.nextLevel != null) {
				heads.Remove(s.nextLevel);
			}
		}
		if (heads.Count == 0) {
			heads = new List<Spawner>(spawners);
		}
		Spawner first = null;
		foreach (Spawner s in heads) {
			if (first == null || s.waveID < first.waveID) {
				first = s;
			}
		}
		return first;
	}

	/// <summary>
	/// The number of waves along nextLevel from the first, or -1 if the chain comes back to a wave
	/// it has passed.
	/// </summary>
	protected int CountWaves(Spawner first) {
		List<Spawner> seen = new List<Spawner>();
		for (Spawner s = first; s != null; s = s.nextLevel) {
			if (seen.Contains(s)) {
				return -1;
			}
			seen.Add(s);
		}
		return seen.Count;
	}

	void Update() {
		// A wave runs from Go (which notifies us) until it clears isActivated; a wave it launches
		// starts running on the next frame.
		Spawner[] waves = runningWaves.ToArray();
		foreach (Spawner s in waves) {
			if (s.isActivated) {
				s.DoUpdate(this);
			}
			if (! s.isActivated) {
				runningWaves.Remove(s);
			}
		}

		if (Player.instance.InGame && liveBaddies.Count == 0 && AllWavesReleased()) {
			Player.instance.GameOver(true);
		}
	}

	protected bool AllWavesReleased() {
		if (totalWaves == -1) {
			return false;
		}
		for (Spawner s = firstWave; s != null; s = s.nextLevel) {
			if (s.baddieCache.Count > 0) {
				return false;
			}
		}
		return true;
	}

	public void NewLevelNotify(Spawner spawner) {
		if (! runningWaves.Contains(spawner)) {
			runningWaves.Add(spawner);
		}
	}

	/// <summary>
	/// Counts a creep once, however often it is released (respawns are the same creep).
	/// </summary>
	public static void IncrSpawns(RTSUnit unit) {
		if (! liveBaddies.Contains(unit)) {
			liveBaddies.Add(unit);
		}
	}

	/// <summary>
	/// Counts a creep's end once: RTSUnit.OnDestroy runs twice for a creep (SelfDestruct broadcasts
	/// it before Destroy), and also runs for units that were never released (templates, the
	/// cache, dummies), which were never counted.
	/// </summary>
	public static void IncrDeSpawns(RTSUnit unit) {
		liveBaddies.Remove(unit);
	}

	/// <summary>
	/// Whether count more creeps may be released now.
	/// </summary>
	public bool CanSpawnMoreBaddies(int count) {
		return liveBaddies.Count + count <= maxBaddiesAlive;
	}

	/// <summary>
	/// Whether a wave may be launched: the creeps alive, those the running waves still hold and
	/// count more stay within the cap.
	/// </summary>
	public bool CanScheduleMoreBaddies(int count) {
		int waiting = 0;
		foreach (Spawner s in runningWaves) {
			if (s.isActivated) {
				waiting += s.baddieCache.Count;
			}
		}
		return liveBaddies.Count + waiting + count <= maxBaddiesAlive;
	}

	/// <summary>
	/// The points every creep of every wave would give if all were killed.
	/// </summary>
	public int PossiblePointsFromEnemies {
		get {
			int points = 0;
			foreach (Spawner s in spawners) {
				points += s.numBaddiesToSpawn * s.pointValue;
			}
			return points;
		}
	}
}
