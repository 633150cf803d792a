using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game scene ("Game"): the chosen grid on the ground, the player, three waves of orcs, the
/// camera over the water, the building menu and spellbook, and every game screen. The grid file
/// places the goals, treasure, lamps, ledges and preset buildings from GameTemplates.
/// </summary>
public static class GameScene {
	/// <summary>The named icon sets GameConfig holds for the game's menus and waves.</summary>
	public static readonly string[] IconSets = new string[] {
		"ArrowTower", "LightningTower", "Cannon", "Wall", "Fog", "Bait", "Irradiate", "Teleport", "Weaken", "Orc"
	};

	/// <summary>What each game event plays: the scene's sounds, silent clips named after what they stand for.</summary>
	public static readonly Dictionary<string, string> Sounds = new Dictionary<string, string> {
		{ "OnClick", "click" }, { "OnPlaceBuilding", "build" }, { "OnUpgradeBuilding", "upgrade" }, { "OnSell", "sell" },
		{ "OnFire", "fire" }, { "OnStartFiring", "lightning" }, { "OnLaunch", "fanfare" }, { "OnImpact", "impact" },
		{ "OnDamage", "hit" }, { "OnContinuousDamage", "burn" }, { "OnDeath", "death" }, { "OnCast", "cast" },
		{ "OnPickup", "pickup" }, { "OnDrop", "drop" }, { "OnWin", "win" }, { "OnLose", "lose" }, { "OnVictory", "goal" },
		{ "OnGem1", "gem 1" }, { "OnGem2", "gem 2" }, { "OnGem3", "gem 3" }
	};

	public static void Build() {
		Kit.PropertiesAndMessages();
		Kit.Add<PauseState>(Kit.Make("PauseState"));
		Kit.Add<VersionCheck>(Kit.Make("VersionCheck"));
		Kit.Add<QuitManager>(Kit.Make("QuitManager"));
		Kit.Add<BalanceEngine>(Kit.Make("BalanceEngine"));
		Kit.Add<JournalManager>(Kit.Make("JournalManager"));
		Kit.Add<SelectionManager>(Kit.Make("SelectionManager"));
		Kit.Add<CheatCode>(Kit.Make("CheatCode")).code = "gold";
		Kit.Add<GlowManager>(Kit.Make("GlowManager"));

		GameTemplates.Build();
		CameraController camera = MainCamera();
		Kit.Sounds("game music", Sounds);
		Material mountains = Water();
		Ground(mountains);
		Player player = PlayerObject();
		Waves();
		GameScreens.Build();
		player.gameOverGui = GameScreens.GameOver;
		camera.menuToHide = GameScreens.Hud;

		Kit.Add<DefaultCursor>(Kit.Make("Default Cursor"));
	}

	static CameraController MainCamera() {
		GameObject go = Kit.Make("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 70, -55);
		go.transform.rotation = Quaternion.Euler(50, 0, 0);
		Kit.Add<Camera>(go);
		Kit.Add<Skybox>(go);
		Kit.Add<SkipFogLayer>(go);
		Kit.Add<GlowEffect>(go);
		Kit.Add<FPSClamp>(go).enabled = false;
		CameraController c = Kit.Add<CameraController>(go);
		c.locus = Kit.Make("Camera Locus").transform;
		c.targetPos = new Vector3(0, 20, -20);
		c.targetRotEuler = new Vector3(45, 0, 0);
		return c;
	}

	/// <summary>Day and night water with their skies, and the mountains around; returns the mountains' material.</summary>
	static Material Water() {
		WaterManager water = Kit.Add<WaterManager>(Kit.Make("Water"));
		water.day = GameTemplates.Model(water.gameObject, "Day Water", -1);
		Kit.Add<Waves>(water.day);
		Kit.Add<Caustics>(GameTemplates.Model(water.day, "Caustics", 0.1f));
		water.night = GameTemplates.Model(water.gameObject, "Night Water", -1);
		Kit.Add<Waves>(water.night);
		water.mountains = GameTemplates.Model(water.gameObject, "Mountains", 0);
		water.daySky = Kit.Material("Day Sky");
		water.nightSky = Kit.Material("Night Sky");
		return water.mountains.renderer.material;
	}

	/// <summary>A terrain for the grid's "terrain" line: two ground textures the mix map blends.</summary>
	static Material Terrain(string name) {
		Material m = Kit.Material(name);
		m.SetTexture("_MainTex", Kit.Blank(name));
		m.SetTexture("_MainTex2", Kit.Blank(name + " 2"));
		return m;
	}

	static void Ground(Material mountains) {
		GameObject go = Kit.Make("Ground");
		Kit.Add<Renderer>(go).material = Kit.Material("Ground");
		GridManager grid = Kit.Add<GridManager>(go);
		grid.gridDefinition = Kit.Text("grids/Meadow.txt");
		grid.rtsNodeTemplate = GameTemplates.GroundNode.GetComponent<RTSNode>();
		DynamicMixMapGenerator mix = Kit.Add<DynamicMixMapGenerator>(go);
		mix.enabled = false;
		mix.mountainMat = mountains;

		PrefabProvider prefabs = Kit.Add<PrefabProvider>(Kit.Make("PrefabProvider"));
		prefabs.prefabs = GameTemplates.Prefabs();
		prefabs.terrains = new Material[] { Terrain("Grass"), Terrain("Rock") };
		Kit.Add<PathFinderService>(Kit.Make("PathFinderService")).gridMgr = grid;
	}

	static Player PlayerObject() {
		GameObject go = Kit.Make("Player");
		go.tag = "Player";
		AttributeManager attrs = Kit.Add<AttributeManager>(go);
		attrs.attributeSetToUse = PreconfiguredAttributeSets.Player;
		attrs.propertiesKey = "Player";
		Player player = Kit.Add<Player>(go);
		player.propertyKey = "Player";
		player.messageSearchPath = new string[] { "Player" };
		return player;
	}

	/// <summary>Three waves of orcs, each faster and sturdier, the last ending the game.</summary>
	static void Waves() {
		GameObject go = Kit.Make("Waves");
		Kit.Add<MetaSpawner>(go);
		Spawner third = Wave(go, 3, 12, 1.0f, 1.0f, 60, 15, 8, null);
		Spawner second = Wave(go, 2, 8, 1.2f, 0.5f, 50, 12, 6, third);
		Wave(go, 1, 5, 1.5f, 0f, 40, 10, 5, second);
	}

	static Spawner Wave(GameObject parent, int id, int count, float between, float speed, int health, int points, int gold, Spawner next) {
		Spawner s = Kit.Add<Spawner>(Kit.Make("Wave " + id, parent.transform));
		s.waveID = id;
		s.numBaddiesToSpawn = count;
		s.timeBetweenBaddies = between;
		s.cooldownDelay = 8f;
		s.speedModifier = speed;
		s.baddieTemplate = GameTemplates.Orc;
		s.startingHealth = health;
		s.pointValue = points;
		s.goldValue = gold;
		s.nextLevel = next;
		return s;
	}
}
