/*
 * Drives whole games through a TestGame and checks pathing, building, waves, spells, tower
 * targeting, sound and lighting. Play boots scene 0, appends the grid text and property overrides
 * to GameConfig as an extra set named "Test", selects that set, and loads the game scene. Each
 * test then acts through console commands sent with game.Do (clicks, aims, presses, keys, frame
 * steps) and waits on conditions with game.Until, each wait given a limit. The static helpers read
 * live state: a cell's world position, the living creeps, a wave's spawner and whether a named
 * clip is playing. Grids are built from Corridor, and some tests append a line to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathFindingSupport;
using UnityEngine;
using Xunit;

/// <summary>
/// Gameplay, played in the start's game scene on small grids given to GridManager
/// as the menu would choose them, the player acting through the console.
/// </summary>
public class GameplayTests : IDisposable {
	/// <summary>
	/// xUnit constructs this class anew for each test and calls Dispose after it, so every test
	/// starts with its own game.
	/// </summary>
	readonly TestGame game = new TestGame();

	public void Dispose() { game.Dispose(); }

	/// <summary>A corridor ten cells long: orcs enter at 0:1 and make for the goal at 9:1.</summary>
	const string Corridor = "grid 10:3\nubt fill\nspawn 0:1\nroute 0:1 9:1\ncamera 0:45:-30 55:0:0\nprop 9:1 0 Goal\n";

	/// <summary>Boots, chooses the grid and properties below as set "Test" and loads the game scene, past the tutorial.</summary>
	void Play(string grid, string properties) {
		// Random is seeded before booting so random draws during boot and play repeat from run to
		// run.
		UnityEngine.Random.seed = 8;
		// Boots the start scene first; the lines below then edit the configuration it leaves in
		// GameConfig.instance.
		Application.LoadLevel(0);
		GameConfig config = GameConfig.instance;
		// With appends to the existing sets rather than replacing them, so the "Test" entry sits
		// alongside the sets already loaded.
		config.grids = With(config.grids, grid);
		config.supplementalProperties = With(config.supplementalProperties, properties);
		config.chosenGrid = config.chosenProperties = "Test";
		config.chosenMessages = "Game";
		config.gameName = "Test";
		config.gameCode = "0/0";
		config.SetPref("st", false);
		Application.LoadLevel(Scenes.GameScene);
		// Waits, with a limit of 10, until the start button is drawn, taken as the sign that the
		// game scene is ready for input.
		game.Until(delegate { return game.Shows("button", "Start Game [space]"); }, 10);
	}

	static TextAsset[] With(TextAsset[] assets, string text) {
		List<TextAsset> all = new List<TextAsset>(assets);
		// Test strings separate lines with "; ", which becomes a newline here, so "Orc.Health=20;
		// Orc.MovementRate=8" turns into two lines.
		all.Add(new TextAsset("Test", text.Replace("; ", "\n")));
		return all.ToArray();
	}

	static Player Player { get { return Player.instance; } }

	/// <summary>
	/// World position of a GridManager node, used to aim at or place on a cell; x runs along the
	/// corridor and y across it.
	/// </summary>
	static Vector3 Cell(int x, int y) { return GridManager.grid.GetNode(x, y).GetPos(); }

	/// <summary>
	/// An empty reply means the console accepted the aim, so a rejected aim fails the test at once.
	/// </summary>
	void Aim(Vector3 v) { Assert.Equal("", game.Do("aim " + v.x + " " + v.y + " " + v.z)); }

	/// <summary>
	/// Only the living units tagged "Units" are returned, so dead creeps and other RTSUnit objects
	/// are left out.
	/// </summary>
	static RTSUnit[] Creeps() {
		return UnityEngine.Object.FindObjectsOfType(typeof(RTSUnit)).Cast<RTSUnit>().Where(u => u.tag == "Units" && u.IsAlive()).ToArray();
	}

	static Spawner Wave(int id) {
		// First throws when no spawner has that waveID, which fails the test.
		return UnityEngine.Object.FindObjectsOfType(typeof(Spawner)).Cast<Spawner>().First(s => s.waveID == id);
	}

	/// <summary>True while the scene's sound of that name plays (its audio source's play state).</summary>
	static bool Playing(string sound) {
		return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Any(a => a.clip.name == sound && a.isPlaying);
	}

	[Fact]
	public void PathGoesAroundBlockedCellsAndNoneGoesThroughAWall() {
		// The appended line blocks column 4 at rows 0 and 1, as the asserts bear out, so the route
		// must bend through 4:2.
		Play(Corridor + "--t 4:0..1\n", "");
		PathFinder finder = GridManager.instance.GetFinder();
		// The finder keeps a grid of its own, indexed [x, y], separate from GridManager.grid; the
		// checks below use both grids.
		NavPath path = finder.CalcPath(finder.Grid[0, 1], finder.Grid[9, 1]);
		Assert.NotNull(path);
		List<string> cells = new List<string>();
		for (int i = 0; i < path.NumNodes; i++) {
			cells.Add(path[i].Node.X + ":" + path[i].Node.Y);
		}
		Assert.Contains("4:2", cells);
		Assert.DoesNotContain("4:1", cells);
		Assert.DoesNotContain("4:0", cells);

		// A point past the far corner belongs to the corner cell in both grids.
		Vector3 beyond = Cell(9, 2) + new Vector3(50, 0, 50);
		// A position outside the grid maps to the nearest edge cell rather than to null: 50 units
		// past 9:2 in x and z still gives 9:2.
		Assert.Same(GridManager.grid.GetNode(9, 2), GridManager.grid.GetNodeForPos(beyond));
		Assert.Same(finder.Grid[9, 2], finder.Grid.GetNodeForPos(beyond));

		// A wall where the gap was, put up as the grid's preset buildings are.
		RTSBuilding wall = RTSBuilding.InstantiateFromTemplate(PrefabProvider.instance.prefabSet["Wall"].GetComponent<RTSBuilding>(), null);
		wall.Place(Cell(4, 2));
		Engine.Frame();
		Assert.Same(wall.gameObject, GridManager.grid.GetNode(4, 2).GetBuilding());
		// A null path is how a cut route shows: once 4:2 is walled, no way from 0:1 to 9:1
		// remains.
		Assert.Null(finder.CalcPath(finder.Grid[0, 1], finder.Grid[9, 1]));
	}

	[Fact]
	public void PlacementThatWouldCutTheOnlyRouteIsRefused() {
		Play(Corridor + "--t 4:0..1\n", "");
		// The wall's cost is read from the prefab's attributes, the same value that is charged
		// when the wall is built through the icon.
		int cost = PrefabProvider.instance.prefabSet["Wall"].GetComponent<RTSBuilding>().attributes.Value(Attr.Cost);
		int gold = Player.GoldLeft;
		Assert.Equal("", game.Do("click Wall icon"));
		Aim(Cell(6, 0));
		// After the icon click, the press builds at the aimed cell; 6:0 lies off row 1, so the
		// route stays open and the gold is charged.
		game.Do("press");
		Assert.True(GridManager.grid.GetNode(6, 0).HasBuilding());
		Assert.Equal(gold - cost, Player.GoldLeft);

		// 4:2 is the only gap left in column 4, so a wall there would leave no path; the press
		// builds nothing and takes no gold.
		Aim(Cell(4, 2));
		game.Do("press");
		Assert.False(GridManager.grid.GetNode(4, 2).HasBuilding());
		Assert.Equal(gold - cost, Player.GoldLeft);
	}

	[Fact]
	public void TowerKillsACreepInRangeAndThePlayerGetsItsGoldAndPoints() {
		// The tower stands one cell off the route at 5:1, and the orcs are given less health and
		// more speed, so a kill comes within the wait.
		Play(Corridor + "building 5:2 LightningTower true\n", "Orc.Health=20; Orc.MovementRate=8");
		int gold = Player.GoldLeft;
		// Space calls the first wave.
		game.Do("key space");
		game.Until(delegate { return Player.Kills > 0; }, 600);
		Assert.Equal(1, Player.Kills);
		Assert.Equal(Wave(1).pointValue, Player.Score);
		Assert.Equal(gold + Wave(1).goldValue, Player.GoldLeft);
		// Lives unchanged show the orc died before reaching the goal.
		Assert.Equal(Player.InitialLives, Player.LivesLeft);
	}

	[Fact]
	public void CreepAtTheGoalCostsALifeAndLosingTheLastLifeLosesTheGame() {
		// With two lives, fast orcs and no towers, the first orc to reach the goal costs a life
		// and the next one ends the game.
		Play(Corridor, "Player.InitialLives=2; Orc.MovementRate=10");
		game.Do("key space");
		game.Until(delegate { return Player.LivesLeft < 2; }, 600);
		Assert.Equal(1, Player.LivesLeft);
		// A frame after the first loss the lose label is still absent, since one life remains.
		game.Do("frames 1");
		Assert.False(game.Shows("label", "You lose!"));
		game.Until(delegate { return game.Shows("label", "You lose!"); }, 300);
		Assert.Equal(0, Player.LivesLeft);
	}

	[Fact]
	public void ClearingTheLastWaveWinsTheGame() {
		// A tower beside the spawn and orcs with 1 health, so each orc dies soon after it appears.
		Play(Corridor + "building 1:0 LightningTower true\n", "Orc.Health=1");
		// Three presses call waves 1, 2 and 3 without waiting for any to clear; the win needs
		// every orc of all three killed.
		game.Do("key space");
		game.Do("key space");
		game.Do("key space");
		Assert.Same(Wave(3), Player.CurrentWave);
		game.Until(delegate { return game.Shows("label", "WINNER!"); }, 900);
		Assert.Equal(Wave(1).numBaddiesToSpawn + Wave(2).numBaddiesToSpawn + Wave(3).numBaddiesToSpawn, Player.Kills);
		Assert.Equal(Player.InitialLives, Player.LivesLeft);
	}

	[Fact]
	public void UpgradingAndSellingATowerMoveTheGoldAsTheRulesSay() {
		Play(Corridor + "building 7:0 ArrowTower true\n", "");
		game.Do("key space");
		RTSBuilding tower = (RTSBuilding) GridManager.grid.GetNode(7, 0).GetBuilding().GetComponent(typeof(RTSBuilding));
		// upgradeBuilding is the next level's template, and its cost is what the upgrade button
		// charges.
		int cost = tower.attributes.Value(Attr.Cost), upgradeCost = tower.upgradeBuilding.attributes.Value(Attr.Cost);
		Aim(Cell(7, 0));
		// The press on the tower selects it, which brings up the upgrade and sell buttons that the
		// clicks below name.
		game.Do("press");
		int gold = Player.GoldLeft;
		// The button label contains the price, so this click only succeeds if the displayed price
		// equals upgradeCost.
		Assert.Equal("", game.Do("click [U]pgrade for " + upgradeCost + "g"));
		Assert.Equal(gold - upgradeCost, Player.GoldLeft);

		// In play a tower sells for three quarters of what all its levels cost.
		int refund = (int) ((cost + upgradeCost) * 0.75f);
		// For example, costs of 10 and 20 give (int)(30 × 0.75) = 22; the cast truncates any
		// fraction.
		Assert.Equal("", game.Do("click [S]ell for " + refund + "g"));
		Assert.Equal(gold - upgradeCost + refund, Player.GoldLeft);
		Assert.False(GridManager.grid.GetNode(7, 0).HasBuilding());
	}

	[Fact]
	public void SpellModifierChangesItsTargetsAttributeOnlyWhileItLasts() {
		// At rate 2 the orcs stay alive through the whole fog, so the rate can be read before,
		// during and after it.
		Play(Corridor, "Orc.MovementRate=2");
		game.Do("key space");
		game.Until(delegate { return Creeps().Length > 0; }, 300);
		RTSUnit creep = Creeps()[0];
		// BaseAsFloat is the unmodified value and ValueAsFloat the value with modifiers applied;
		// they match before any spell is cast.
		float rate = creep.attributes.BaseAsFloat(Attr.MovementRate);
		Assert.Equal(rate, creep.attributes.ValueAsFloat(Attr.MovementRate));
		Assert.Equal("", game.Do("click Fog icon"));
		game.Until(delegate { FogSpell f = (FogSpell) UnityEngine.Object.FindObjectOfType(typeof(FogSpell)); return f != null && f.State == SpellState.Ongoing; }, 300);
		game.Do("frames 1");
		// Fog halves the rate, so 2 reads 1 while the spell lasts; the values are compared to 3
		// decimal places.
		Assert.Equal(rate * 0.5f, creep.attributes.ValueAsFloat(Attr.MovementRate), 3);
		// Once the FogSpell object is gone, the rate reads its base value again.
		game.Until(delegate { return UnityEngine.Object.FindObjectOfType(typeof(FogSpell)) == null; }, 600);
		Assert.True(creep.IsAlive());
		Assert.Equal(rate, creep.attributes.ValueAsFloat(Attr.MovementRate));

		// Aborted while ongoing, a spell takes its modifiers back, and the fog lifts.
		float cold = creep.attributes.ValueAsFloat(Attr.ResistCold);
		// Weaken is cast straight from its template on this creep, with the player as caster,
		// rather than through the UI.
		Spell weaken = Spell.CastFromTemplate(Player, GameTemplates.Weaken, creep, false);
		game.Until(delegate { return weaken.State == SpellState.Ongoing; }, 300);
		Assert.Equal(0f, creep.attributes.ValueAsFloat(Attr.ResistCold));
		// Abort removes the modifier at once, with no frame stepped, and the earlier value comes
		// back.
		weaken.Abort();
		Assert.Equal(cold, creep.attributes.ValueAsFloat(Attr.ResistCold));

		Assert.Equal("", game.Do("click Fog icon"));
		FogSpell fog = null;
		game.Until(delegate { fog = (FogSpell) UnityEngine.Object.FindObjectOfType(typeof(FogSpell)); return fog != null && fog.State == SpellState.Ongoing; }, 300);
		game.Do("frames 1");
		// RenderSettings.fog is the scene-wide fog flag, which is on while the spell is ongoing.
		Assert.True(RenderSettings.fog);
		// The abort clears the slowdown and the fog immediately; the check after the object is
		// gone shows the rate is not changed again as the spell finishes.
		fog.Abort();
		Assert.Equal(rate, creep.attributes.ValueAsFloat(Attr.MovementRate));
		Assert.False(RenderSettings.fog);
		game.Until(delegate { return UnityEngine.Object.FindObjectOfType(typeof(FogSpell)) == null; }, 30);
		Assert.Equal(rate, creep.attributes.ValueAsFloat(Attr.MovementRate));
	}

	[Fact]
	public void MostNeighborsTowerKeepsItsLockedTarget() {
		// One target and no damage, so the locked orc survives and the tower's target list can be
		// watched.
		Play(Corridor + "building 5:2 LightningTower true\n", "Orc.MovementRate=3; LightningTower.Targets=1; LightningTower.Damage=0");
		game.Do("key space");
		RTSTower tower = (RTSTower) GridManager.grid.GetNode(5, 2).GetBuilding().GetComponent(typeof(RTSTower));
		Aim(Cell(5, 2));
		game.Do("press");
		// Key 5 gives algorithm index 4 and turns on target locking, as the asserts below confirm.
		game.Do("key 5");
		Assert.Equal(4, tower.chosenAlgorithm);
		Assert.True(tower.lockTargets);

		// The leading orc is locked alone; the ones behind it, with more neighbours, then come in range.
		game.Until(delegate { return tower.GetTargets().Count > 0; }, 600);
		RTSEntity locked = tower.GetTargets()[0];
		// Waits until some candidate has more neighbours than the locked orc, the case in which a
		// most-neighbours choice would differ.
		game.Until(delegate { return tower.potentialTargets.Any(e => e.GetNumNeighbors() > locked.GetNumNeighbors()); }, 300);
		game.Do("frames 45");
		// After 45 more frames, locking still holds the same single target.
		Assert.Equal(new RTSEntity[] { locked }, tower.GetTargets());
	}

	[Fact]
	public void LightSwitchedOffAtALowFrameRateStaysOffUntilItRecovers() {
		Play(Corridor + "prop 2:0 0 Lamp\n", "");
		// The Light belongs to the lamp prop, and its enabled flag is what the loop watches.
		Light lamp = ((OptionalLight) UnityEngine.Object.FindObjectOfType(typeof(OptionalLight))).light;
		bool off = false;
		// The frame rate reads 0 until half a second has been measured.
		while (GameConfig.instance.GetFrameRate() < 10) {
			// Once the lamp has been seen off, it must stay off on each later frame until the
			// measured rate reaches 10.
			if (off) Assert.False(lamp.enabled);
			off = !lamp.enabled;
			game.Do("frames 1");
		}
		// The lamp was switched off at some point while the rate was low, and it is on again once
		// the rate reaches 10.
		Assert.True(off);
		Assert.True(lamp.enabled);
	}

	[Fact]
	public void CannonballSplashGivesANeighbourItsShareByDistance() {
		// Orcs at rate 0 stand still, so the positions set below hold until the splash lands.
		Play(Corridor + "building 8:0 Cannon true\n", "Orc.MovementRate=0");
		game.Do("key space");
		game.Until(delegate { return Creeps().Length == 2; }, 300);
		// Two orcs 2 apart, out in the cannon's range: one takes the ball's 30, the other (6 - 2) / 6 of it.
		RTSUnit[] pair = Creeps();
		// Both orcs go onto the route at 6:1, two units apart along x, within reach of the cannon
		// at 8:0.
		pair[0].transform.position = Cell(6, 1);
		pair[1].transform.position = Cell(6, 1) + new Vector3(2, 0, 0);
		game.Until(delegate { return pair.Any(c => c.GetHealth() < Wave(1).startingHealth); }, 300);
		// The neighbour takes 30 × (6 − 2) / 6 = 20, so from the starting health of 40 that these
		// values imply, the two end at 10 and 20; sorting makes the order of pair irrelevant.
		Assert.Equal(new[] { 10, 20 }, pair.Select(c => c.GetHealth()).OrderBy(h => h).ToArray());
	}

	[Fact]
	public void NextWaveCalledWhileTheWaveIsReleasingPaysNoBonusAndDuringItsCooldownDoes() {
		// Slow orcs keep wave 1 still releasing when wave 2 is called.
		Play(Corridor, "Orc.MovementRate=1");
		game.Do("key space");
		game.Do("key space");
		Assert.Same(Wave(2), Player.CurrentWave);
		// Wave 2 was called while wave 1 was still releasing its orcs, so no bonus was paid.
		Assert.Equal(0, Player.Bonus);
		// An empty baddieCache means wave 2 has released all its orcs; calling wave 3 at that
		// point pays a bonus.
		game.Until(delegate { return Wave(2).baddieCache.Count == 0; }, 600);
		game.Do("key space");
		Assert.Same(Wave(3), Player.CurrentWave);
		Assert.True(Player.Bonus > 0);
	}
	[Fact]
	public void TowerFiringPlaysItsSoundAndTheMusicAndEffectsOptionsSilenceThem() {
		// Orcs that neither die nor move fast keep the arrow tower firing for the whole test.
		Play(Corridor + "building 5:2 ArrowTower true\n", "Orc.Health=1000; Orc.MovementRate=1");
		// The music already plays before any wave is called.
		Assert.True(Playing("game music"));
		game.Do("key space");
		game.Until(delegate { return Playing("fire"); }, 600);
		// Stops the current fire sound so that the check after one frame sees it silent.
		SoundFactory.instance.StopSound("fire", Vector3.zero);
		game.Do("frames 1");
		Assert.False(Playing("fire"));

		GameConfig.instance.SetPref("pm", false);
		// Turning the music preference off stops the music at once, with no frame stepped.
		Assert.False(Playing("game music"));
		GameConfig.instance.SetPref("ps", false);
		game.Until(delegate { return !Playing("fire"); }, 30);
		int shots = 0;
		for (int i = 0; i < 90; i++) {
			game.Do("frames 1");
			shots += UnityEngine.Object.FindObjectsOfType(typeof(Projectile)).Length;
			Assert.False(Playing("fire"));
		}
		// With effects off the tower still shoots, as the Projectile count shows, yet no fire
		// sound starts in 90 frames.
		Assert.True(shots > 0);
	}

	[Fact]
	public void GemDroppedByAKilledCarrierBouncesAndLandsWithTheChosenGemsSound() {
		Play(Corridor + "prop 4:1 0 Gem\n", "");
		InventoryItem gem = (InventoryItem) UnityEngine.Object.FindObjectOfType(typeof(InventoryItem));
		// LandEffect indexes GameScene.Sounds, which gives the clip name that Playing looks for.
		string sound = GameScene.Sounds[((ObjectBouncer) gem.GetComponent(typeof(ObjectBouncer))).LandEffect];
		Vector3 home = gem.transform.position;
		game.Do("key space");
		game.Until(delegate { return gem.IsInInventory; }, 600);
		// The land sound plays right after the pickup; the wait below lets it end, so that its
		// next start can be told apart.
		Assert.True(Playing(sound));
		game.Until(delegate { return !Playing(sound); }, 30);

		// The carrier and the orcs behind it die, so that none picks the gem up again at once.
		foreach (RTSUnit creep in Creeps()) {
			// 1000 physical damage kills each creep, and the carrier drops the gem at once, as the
			// next assert shows.
			creep.InflictDamage(Damage.Physical, 1000, false);
		}
		Assert.False(gem.IsInInventory);
		float top = home.y;
		// Records the highest point the gem reaches until the land sound starts again; a rise of
		// more than 1 shows the bounce.
		game.Until(delegate { top = Mathf.Max(top, gem.transform.position.y); return Playing(sound); }, 60);
		Assert.True(top > home.y + 1);
		// The gem comes to rest at the x and height it started from.
		Assert.Equal(home.x, gem.transform.position.x);
		Assert.Equal(home.y, gem.transform.position.y, 3);
	}
}
