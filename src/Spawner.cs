/*
 * Runs one enemy wave. Init pre-builds a pool of inactive clones of baddieTemplate, each with a
 * spawn point, a reachable goal and its own speed, points, health and gold. Go marks the wave
 * current and starts the game if needed. After that MetaSpawner drives DoUpdate, which releases
 * one pooled unit every timeBetweenBaddies seconds while allowed. Once the pool is empty, it waits
 * cooldownDelay, then asks NextRound to pay a time bonus and start nextLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : MonoBehaviour {

	public int numBaddiesToSpawn = 20;
	public int waveID;
	public float cooldownDelay = 4.0f;
	public float timeBetweenBaddies = 250.0f;
	public bool autoStart;
	public bool respawnOnVictory;
	public float speedModifier;
	public GameObject baddieTemplate;
	public Spawner nextLevel;
	public int startingHealth;
	public int pointValue;
	public int goldValue;

	public int debugCacheCount = -1;

	private Grid grid;

	public bool isActivated;
	private bool shouldLaunchNextRound;
	public List<GameObject> baddieCache;
	private float elapsed;

	/// <summary>
	/// Static, so spawn points keep rotating across all spawners rather than restarting at the
	/// first one for each wave.
	/// </summary>
	private static int nextSpawnPoint;

	
	private void Start () {
	}

	public void Init() {
		grid = GridManager.grid;
		baddieTemplate.SetActiveRecursively(false);
		List<Node> spawns = new List<Node>(grid.GetSpawnPoints());
		if (spawns.Count == 0) {
			// We automatically need to take mesa tops.
			spawns = new List<Node>(grid.GetRequiredRoutes().Keys);
		}
		// If no spawn node exists even then, the error is logged and baddieCache is left unbuilt.
		if (spawns.Count == 0) {
			Debug.LogError("GAH: " + grid.GetRequiredRoutes().Keys.Count + " / " + grid.GetRequiredRoutes(false).Keys.Count);
			return;
		}
		Dictionary<Node, List<Node>> nodeTargets = new Dictionary<Node, List<Node>>();
		foreach (Node sp in spawns) {
			List<Node> targs = GridManager.grid.GetPossibleTargets(sp);
			if (targs.Count == 0) {
				Debug.LogError ("Had no targets for " + sp.GetX () + ", " + sp.GetY () + "!");
				return;
			}
			nodeTargets[sp] = targs;
		}
		baddieCache = new List<GameObject>(numBaddiesToSpawn);
		for (int i = 0; i < numBaddiesToSpawn; i++) {
            GameObject go = (GameObject)Instantiate(baddieTemplate);
			// Round-robin over spawns; e.g. with 3 spawns and nextSpawnPoint at 7, the unit starts
			// at spawns[1].
			Node sp = spawns[nextSpawnPoint++ % spawns.Count];
			List<Node> targs = nodeTargets[sp];
			// E.g. a roll of 523417 with 3 targets picks index 1.
			Node target = targs[Random.Range(0, 1000000) % targs.Count];
			go.transform.position = sp.GetPos();
            RTSUnit unit = (RTSUnit)go.GetComponent(typeof(RTSUnit));
			// The clone copies the template's inactive state, so Start is called here to set the
			// unit up before its attributes are overwritten.
			unit.Start();
			float speedScale = Random.Range(0.95f, 1.05f);
			// E.g. base rate 3, speedModifier 1 and scale 1.02 give 4.08.
			unit.attributes.Initialize(Attr.MovementRate, (unit.attributes.ValueAsFloat(Attr.MovementRate) + speedModifier) * speedScale);
			unit.attributes.Initialize(Attr.Points, pointValue);
			unit.attributes.Initialize(Attr.Health, startingHealth);
			unit.attributes.Initialize(Attr.Gold, goldValue);
			unit.respawnOnVictory = respawnOnVictory;
			unit.name += " " + unit.GetInstanceID();
			unit.SetInitialTarget(target, true);
			go.SetActiveRecursively(false);
			baddieCache.Add(go);
		}
		debugCacheCount = baddieCache.Count;
		if (autoStart) {
			Go();
		}
	}

	public void Go() {
		isActivated = true;
		shouldLaunchNextRound = true;
		elapsed = 0.0f;
		Player.instance.CurrentWave = this;
		if (!Player.instance.InGame) {
			Player.instance.StartGame();
		}
		// Update the nexus targets for nexus baddies.
		MetaSpawner.Instance.NewLevelNotify(this);
	}

	public bool NextRound() {
		if (!Player.instance.InGame) {
			Go();
			return true;
		}
		float remainingTime = cooldownDelay - elapsed;
		if (remainingTime < 0) {
			remainingTime = 0;
		}

		// If we have units left, don't give a bonus.
		if (baddieCache.Count > 0) {
			remainingTime = cooldownDelay;
		}

		if (nextLevel != null) {
			if (nextLevel.baddieCache.Count == 0) {
				return true;
			}
			if (!shouldLaunchNextRound || !MetaSpawner.Instance.CanScheduleMoreBaddies(1)) {
				return false;
			}
			shouldLaunchNextRound = false;
			// Computed before nextLevel.Go replaces CurrentWave, so the bonus uses this wave's ID.
			int bonusValue = ScoreModel.GetBonusValueForTimeRemaining(remainingTime, cooldownDelay, Player.instance.CurrentWave.waveID);
			Player.instance.AddWaveBonus(bonusValue);
			nextLevel.Go();
		}
		return true;
	}

	public void DoUpdate(MetaSpawner ms) {
		debugCacheCount = baddieCache.Count;
		elapsed += Time.deltaTime;
		if (baddieCache.Count > 0) {
			if (elapsed >= timeBetweenBaddies && ms.CanSpawnMoreBaddies(1)) {
				SpawnBaddie();
				// Keeps the overshoot; e.g. interval 2 and elapsed 2.3 leave 0.3 toward the next
				// unit.
				elapsed -= timeBetweenBaddies;
				if (elapsed < 0) {
					elapsed = 0;
				}
			}
		} else {
			if (elapsed >= cooldownDelay) {
				if (NextRound()) {
					isActivated = false;
				}
			}
		}
	}

	public void SpawnBaddie() {
		// Pops from the end so removal does not shift the list.
		GameObject go = baddieCache[baddieCache.Count - 1];
		baddieCache.RemoveAt(baddieCache.Count - 1);
		MetaSpawner.IncrSpawns((RTSUnit)go.GetComponent(typeof(RTSUnit)));
		go.SetActiveRecursively(true);
	}

}
