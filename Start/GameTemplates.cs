using UnityEngine;

/// <summary>
/// What the game scene keeps as prefabs: the creep, the towers with their upgrades, shots,
/// bolts, spells, cursors, items, props and effects. Each is built under one holder made a
/// prefab, so only its copies play; PrefabProvider names the ones the grid files place.
/// </summary>
public static class GameTemplates {
	public static GameObject Orc, Label, RadiusSphere, Sparkle, GroundNode;
	public static GameObject ArrowTower, LightningTower, Cannon, Wall;
	public static GameObject Goal, Flag, Gem, Ledge, Lamp, ZoomTrigger;
	public static Spell Fog, Bait, Irradiate, Teleport, Weaken, Burn;
	public static SpellCursor SpellCursor, MultitargetCursor;
	public static BuildingPlacementCursor PlacementCursor;

	static Transform holder;

	/// <summary>Every template, made under a "Templates" holder.</summary>
	public static void Build() {
		holder = Kit.Make("Templates").transform;
		Label = LabelTemplate();
		RadiusSphere = Plain("Radius Sphere");
		Sparkle = SparkleTemplate();
		GroundNode = GroundNodeTemplate();
		Burn = BurnTemplate();
		Orc = OrcTemplate();

		GameObject arrow2 = Tower<BasicProjectileTower>("ArrowTower2", BEComponent.Arrow2, null);
		ArrowTower = Tower<BasicProjectileTower>("ArrowTower", BEComponent.Arrow1, arrow2);
		Projectile shot = ShotTemplate();
		Arrows(ArrowTower, shot);
		Arrows(arrow2, shot);
		LightningBolt bolt = Kit.Add<LightningBolt>(Plain("Bolt"));
		GameObject lightning2 = Tower<LightningTower>("LightningTower2", BEComponent.Fire2, null);
		LightningTower = Tower<LightningTower>("LightningTower", BEComponent.Fire1, lightning2);
		LightningTower.GetComponent<LightningTower>().boltTemplate = bolt;
		lightning2.GetComponent<LightningTower>().boltTemplate = bolt;
		Projectile ball = BallTemplate();
		Cannon = CannonTemplate("Cannon", BEComponent.Ice1, CannonTemplate("Cannon2", BEComponent.Ice2, null, ball), ball);
		Wall = WallTemplate();

		Goal = Prop("Goal", 2.5f);
		Kit.Add<CatchUnit>(Goal);
		Kit.EventSounds(Goal, GameScene.Sounds, "OnVictory");
		Flag = FlagTemplate();
		Gem = GemTemplate();
		Ledge = LedgeTemplate();
		Lamp = Prop("Lamp", 0f);
		Kit.Add<Light>(Lamp);
		Kit.Add<OptionalLight>(Lamp);
		ZoomTrigger = ZoomTemplate();

		Fog = SpellTemplate<FogSpell>("Fog", BEComponent.NotApplicable);
		Kit.Add<BoxCollider>(Fog.gameObject).isTrigger = true;
		Bait = BaitTemplate();
		Irradiate = SpellTemplate<IrradiateSpell>("Irradiate", BEComponent.NotApplicable);
		Sphere(Irradiate.gameObject, 5f, true);
		Irradiate.castingEffect = Sparkle.GetComponent<PoolableParticleSystem>();
		Teleport = SpellTemplate<TeleportSpell>("Teleport", BEComponent.NotApplicable);
		Weaken = SpellTemplate<WeakenSpell>("Weaken", BEComponent.NotApplicable);

		SpellCursor = Cursor<SpellCursor>("Spell Cursor");
		MultitargetCursor = Cursor<MultitargetSpellCursor>("Multitarget Cursor");
		GameObject targets = Kit.Make("Targets", MultitargetCursor.transform);
		Kit.Add<TargetSetManager>(targets).targetTag = "Units";
		Sphere(targets, 6f, true);
		PlacementCursor = PlacementCursorTemplate();

		Engine.Prefab(holder.gameObject);
	}

	/// <summary>The grid files' building and prop names.</summary>
	public static GameObject[] Prefabs() {
		return new GameObject[] { ArrowTower, LightningTower, Cannon, Wall, Goal, Flag, Gem, Ledge, Lamp, ZoomTrigger };
	}

	static GameObject Plain(string name) {
		GameObject go = Kit.Make(name, holder);
		Kit.Add<Renderer>(go).material = Kit.Material(name);
		return go;
	}

	/// <summary>A model child; its texture makes EntitySelectron throb it. The game scene's water
	/// and mountains are made the same way.</summary>
	public static GameObject Model(GameObject parent, string name, float height) {
		GameObject go = Kit.Make(name, parent.transform);
		go.transform.localPosition = new Vector3(0, height, 0);
		Material m = Kit.Material(name);
		m.mainTexture = Kit.Blank(name);
		Kit.Add<Renderer>(go).material = m;
		return go;
	}

	static GameObject Child(GameObject parent, string name, float height) {
		GameObject go = Kit.Make(name, parent.transform);
		go.transform.localPosition = new Vector3(0, height, 0);
		return go;
	}

	/// <summary>An entity's own body: a sphere on an entity would be taken for its attack range (RTSEntity.InitProperties).</summary>
	static BoxCollider Box(GameObject go, float size, bool trigger) {
		BoxCollider c = Kit.Add<BoxCollider>(go);
		c.size = new Vector3(size, size, size);
		c.center = new Vector3(0, size / 2, 0);
		c.isTrigger = trigger;
		return c;
	}

	static SphereCollider Sphere(GameObject go, float radius, bool trigger) {
		SphereCollider c = Kit.Add<SphereCollider>(go);
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>The AttributeManager an AttributedBehaviour reads, with its set and key.</summary>
	static void Attrs(GameObject go, PreconfiguredAttributeSets set, string key, params string[] custom) {
		AttributeManager am = Kit.Add<AttributeManager>(go);
		am.attributeSetToUse = set;
		am.propertiesKey = key;
		am.attributeSet = custom;
	}

	static void Keys(AttributedBehaviour b, string key) {
		b.propertyKey = key;
		b.messageSearchPath = new string[] { key };
	}

	static T Entity<T>(GameObject go, string key) where T : RTSEntity {
		T e = Kit.Add<T>(go);
		Keys(e, key);
		e.messageKey = key;
		e.goldLabelTemplate = Label.GetComponent<TransientLabel>();
		e.resistLabelTemplate = e.goldLabelTemplate;
		return e;
	}

	static void Selectron(GameObject go, string key) {
		EntitySelectron s = Kit.Add<EntitySelectron>(go);
		s.propertyKey = key;
		s.radiusSphereTemplate = RadiusSphere;
	}

	static GameObject LabelTemplate() {
		GameObject go = Plain("Gold Label");
		Kit.Add<TextMesh>(go);
		TransientLabel l = Kit.Add<TransientLabel>(go);
		l.lifetime = 1.5f;
		l.speed = 3f;
		l.textColor = Color.yellow;
		return go;
	}

	static GameObject SparkleTemplate() {
		GameObject go = Kit.Make("Sparkle", holder);
		Kit.Add<ParticleEmitter>(go);
		Kit.Add<PoolableParticleSystem>(go);
		return go;
	}

	/// <summary>The ground under a cell, which a spell may target (GridManager.GetRTSNodeForPos).</summary>
	static GameObject GroundNodeTemplate() {
		GameObject go = Kit.Make("Ground Node", holder);
		Attrs(go, PreconfiguredAttributeSets.Custom, "Node");
		Entity<RTSNode>(go, "Node");
		return go;
	}

	static GameObject OrcTemplate() {
		GameObject go = Kit.Make("Orc", holder);
		go.tag = "Units";
		Attrs(go, PreconfiguredAttributeSets.Enemy, "Orc");
		RTSUnit unit = Entity<RTSUnit>(go, "Orc");
		unit.ai = Kit.Add<ObjectFollower>(go);
		unit.targetingNode = Child(go, "Targeting Node", 1.5f);
		unit.carryNode = Child(go, "Carry Node", 2.5f);
		Box(go, 2f, false);
		Selectron(go, "Orc");
		Kit.EventSounds(go, GameScene.Sounds, "OnClick", "OnDamage", "OnContinuousDamage", "OnDeath");

		GameObject bone = go;
		foreach (string b in new string[] { "Bip01", "Bip01 Pelvis", "Bip01 Spine", "Bip01 Spine1", "Bip01 Neck", "Bip01 Head" }) {
			bone = Child(bone, b, 0.4f);
		}
		Kit.Add<SantaHatController>(go).hatTemplate = Plain("Santa Hat");

		GameObject model = Model(go, "Orc Model", 0f);
		Animation anim = Kit.Add<Animation>(model);
		DamageIndicator damage = Kit.Add<DamageIndicator>(model);
		damage.entity = unit;
		Kit.Add<DebugDamageBouncer>(model).enabled = false;
		MovementStateController moves = Kit.Add<MovementStateController>(go);
		moves.animationController = anim;
		moves.movements = new MovementDef[] {
			Move(MovementState.Idle, "idle", WrapMode.Loop),
			Move(MovementState.Walk, "walk", WrapMode.Loop),
			Move(MovementState.Run, "run", WrapMode.Loop),
			Move(MovementState.Idle_Carrying, "idle carrying", WrapMode.Loop),
			Move(MovementState.Walk_Carrying, "walk carrying", WrapMode.Loop),
			Move(MovementState.Run_Carrying, "run carrying", WrapMode.Loop),
			Move(MovementState.Death, "death", WrapMode.ClampForever),
		};
		return go;
	}

	static MovementDef Move(MovementState state, string clip, WrapMode wrap) {
		MovementDef m = Kit.New<MovementDef>();
		m.state = state;
		m.animationName = clip;
		m.scaleFactor = 0.25f;
		m.wrapMode = wrap;
		return m;
	}

	/// <summary>A tower level: its range is its own sphere trigger, its delegate fires from "Launch Point".</summary>
	static GameObject Tower<T>(string key, BEComponent id, GameObject upgrade) where T : MonoBehaviour {
		GameObject go = Kit.Make(key, holder);
		Attrs(go, PreconfiguredAttributeSets.OffensiveBuilding, key);
		RTSTower tower = Entity<RTSTower>(go, key);
		tower.componentId = id;
		tower.upgrade = upgrade;
		tower.targetingAlgorithms = Algorithms(go);
		go.GetComponent<TargetSetManager>().targetTag = "Units";
		// The tower's range: clicks go through it to the ground (its cell selects the tower).
		Sphere(go, 1f, true);
		go.layer = 2;
		Selectron(go, key);
		Model(go, key + " Model", 2f);
		Child(go, "Launch Point", 4f);
		Kit.Add<T>(go);
		Kit.EventSounds(go, GameScene.Sounds, "OnClick", "OnUpgradeBuilding", "OnSell", typeof(T) == typeof(LightningTower) ? "OnStartFiring" : "OnFire");
		return go;
	}

	static TargetingAlgorithm[] Algorithms(GameObject go) {
		TargetingAlgorithm[] all = new TargetingAlgorithm[] {
			Kit.Add<FirstInRange>(go), Kit.Add<LastInRange>(go), Kit.Add<FastestInRange>(go),
			Kit.Add<StrongestInRange>(go), Kit.Add<MostNeighborsInRange>(go)
		};
		foreach (TargetingAlgorithm a in all) {
			a.messageSearchPath = new string[] { a.GetType().Name };
		}
		return all;
	}

	static void Arrows(GameObject tower, Projectile shot) {
		BasicProjectileTower b = tower.GetComponent<BasicProjectileTower>();
		b.launchPoint = tower.transform.Find("Launch Point").gameObject;
		b.projectileTemplate = shot;
	}

	/// <summary>A shot with its particle trail, which hits what its trigger of that radius touches.</summary>
	static Projectile Shot(string key, string trail, float radius) {
		GameObject go = Kit.Make(key, holder);
		Attrs(go, PreconfiguredAttributeSets.Projectile, key);
		Kit.Add<ParticleEmitter>(Kit.Make(trail, go.transform));
		Projectile shot = Kit.Add<SimpleParticleProjectile>(go);
		Keys(shot, key);
		Sphere(go, radius, true);
		Kit.EventSounds(go, GameScene.Sounds, "OnImpact");
		return shot;
	}

	/// <summary>The arrow: a glowing shot that burns what it hits.</summary>
	static Projectile ShotTemplate() {
		Projectile shot = Shot("ArrowShot", "Glow", 1f);
		shot.castOnTarget = Burn;
		return shot;
	}

	static GameObject CannonTemplate(string key, BEComponent id, GameObject upgrade, Projectile ball) {
		GameObject go = Tower<OrientedTwoPieceCannonTower>(key, id, upgrade);
		OrientedTwoPieceCannonTower c = go.GetComponent<OrientedTwoPieceCannonTower>();
		c.zAxis = Model(go, "Turret", 1.5f);
		c.yAxis = Model(c.zAxis, "Barrel", 1f);
		c.launchPoint = Child(c.yAxis, "Muzzle", 0.5f);
		c.projectileTemplate = ball;
		return go;
	}

	/// <summary>A smoking cannonball hurts the orcs around its target too (splash).</summary>
	static Projectile BallTemplate() {
		Projectile ball = Shot("Cannonball", "Smoke", 3f);
		ball.doesSplashDamage = true;
		return ball;
	}

	static GameObject WallTemplate() {
		GameObject go = Kit.Make("Wall", holder);
		Attrs(go, PreconfiguredAttributeSets.DefensiveBuilding, "Wall");
		Entity<RTSBuilding>(go, "Wall");
		Box(go, 4f, false);
		Selectron(go, "Wall");
		Kit.EventSounds(go, GameScene.Sounds, "OnClick", "OnSell");
		Model(go, "Wall Model", 1.5f);
		return go;
	}

	/// <summary>A prop the grid files place; radius > 0 gives it a trigger.</summary>
	static GameObject Prop(string name, float radius) {
		GameObject go = Kit.Make(name, holder);
		Model(go, name + " Model", 0.5f);
		if (radius > 0) {
			Sphere(go, radius, true);
		}
		return go;
	}

	/// <summary>The treasure: a creep that carries it to a goal loses the game.</summary>
	static GameObject FlagTemplate() {
		GameObject go = Prop("Flag", 2f);
		Attrs(go, PreconfiguredAttributeSets.Custom, "Flag", "AttackRadius");
		InventoryItem item = Kit.Add<InventoryItem>(go);
		Keys(item, "Flag");
		item.messageKey = "Flag";
		item.respawnOnOwnerDeath = true;
		Kit.EventSounds(go, GameScene.Sounds, "OnPickup", "OnDrop");
		Kit.Add<Rotator>(go.transform.Find("Flag Model").gameObject).rate = new Vector3(0, 45, 0);
		return go;
	}

	/// <summary>
	/// A gem, which creeps carry off like the flag. It is also an entity (a dummy unit, as bait is)
	/// so that a click selects it and its GemSelectron throbs; GemRandomizer picks its look.
	/// </summary>
	static GameObject GemTemplate() {
		GameObject go = Kit.Make("Gem", holder);
		Attrs(go, PreconfiguredAttributeSets.Custom, "Gem", "Health", "AttackRadius");
		RTSUnit dummy = Entity<RTSUnit>(go, "Gem");
		dummy.isDummy = true;
		dummy.isNotObstructor = true;
		dummy.isImmortal = true;
		InventoryItem item = Kit.Add<InventoryItem>(go);
		Keys(item, "Gem");
		item.messageKey = "Gem";
		item.respawnOnOwnerDeath = true;
		Box(go, 2f, true);
		Kit.Add<GemSelectron>(go).propertyKey = "Gem";
		// GemRandomizer points the pickup at the chosen gem's sound, and the bouncer lands with it.
		Kit.EventSounds(go, GameScene.Sounds, "OnPickup", "OnDrop", "OnGem1", "OnGem2", "OnGem3");
		GemRandomizer r = Kit.Add<GemRandomizer>(go);
		r.bouncer = Kit.Add<ObjectBouncer>(go);
		GameObject models = Child(go, "Gems", 1f);
		Kit.Add<Rotator>(models).rate = new Vector3(0, 90, 0);
		r.templates = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			r.templates[i] = Model(models, "Gem " + (i + 1), 0f);
			r.templates[i].renderer.material.shader = Shader.Find("Translucent Diamond");
			r.templates[i].renderer.enabled = false;
		}
		return go;
	}

	/// <summary>A cliff ledge: its plane's border is bevelled at random and its vertex colours whitened.</summary>
	static GameObject LedgeTemplate() {
		GameObject go = Prop("Ledge", 0f);
		Mesh mesh = new Mesh();
		mesh.name = "otherledges";
		mesh.vertices = new Vector3[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0, 0, 0) };
		mesh.triangles = new int[] { 0, 4, 1, 1, 4, 2, 2, 4, 3, 3, 4, 0 };
		Color grey = new Color(0.5f, 0.5f, 0.5f, 1f);
		mesh.colors = new Color[] { grey, grey, grey, grey, grey };
		mesh.tangents = new Vector4[] { new Vector4(1, 0, 0, -1), new Vector4(1, 0, 0, -1), new Vector4(1, 0, 0, -1), new Vector4(1, 0, 0, -1), new Vector4(1, 0, 0, -1) };
		Kit.Add<MeshFilter>(go).sharedMesh = mesh;
		go.transform.localScale = new Vector3(5, 1, 5);
		Kit.Add<PlaneMutator>(go).bevelYMax = 0.5f;
		Kit.Add<VertexColorHack>(go);
		return go;
	}

	/// <summary>The first creep through it has the camera look on from "Zoom View" for a while.</summary>
	static GameObject ZoomTemplate() {
		GameObject go = Kit.Make("ZoomTrigger", holder);
		Sphere(go, 3f, true);
		GameObject view = Kit.Make("Zoom View", go.transform);
		view.transform.localPosition = new Vector3(0, 15, -15);
		view.transform.localRotation = Quaternion.Euler(45, 0, 0);
		Kit.Add<InitialZoom>(go).zoomTarget = view.transform;
		Kit.EventSounds(go, GameScene.Sounds, "OnLaunch");
		return go;
	}

	static T SpellTemplate<T>(string key, BEComponent id) where T : Spell {
		GameObject go = Kit.Make(key, holder);
		Attrs(go, PreconfiguredAttributeSets.Spell, key);
		T s = Kit.Add<T>(go);
		Keys(s, key);
		s.messageKey = key;
		s.componentId = id;
		Kit.EventSounds(go, GameScene.Sounds, "OnCast");
		return s;
	}

	/// <summary>The burn the arrow shot (and the bait) casts on what it hits.</summary>
	static Spell BurnTemplate() {
		ContinuousDamageSpell s = SpellTemplate<ContinuousDamageSpell>("Burn", BEComponent.NotApplicable);
		s.damageType = Damage.Hot;
		s.damagePerSecond = 5f;
		s.ongoingEffect = Sparkle.GetComponent<PoolableParticleSystem>();
		return s;
	}

	/// <summary>Bait rises from the ground with a dummy unit holding the BaitItem creeps go for.</summary>
	static Spell BaitTemplate() {
		BaitSpell s = SpellTemplate<BaitSpell>("Bait", BEComponent.NotApplicable);
		s.sinkDistance = 2f;
		GameObject visual = Model(s.gameObject, "Bait Visual", 0f);
		Attrs(visual, PreconfiguredAttributeSets.Custom, "BaitItem", "Health", "Mana", "AttackRadius");
		// The item before its unit: it still finds the unit when both are destroyed.
		BaitItem item = Kit.Add<BaitItem>(visual);
		Keys(item, "BaitItem");
		item.messageKey = "BaitItem";
		item.castOnTarget = Burn;
		RTSUnit dummy = Entity<RTSUnit>(visual, "BaitItem");
		dummy.isDummy = true;
		dummy.isImmortal = true;
		Box(visual, 2f, true);
		s.visualTemplate = visual;
		return s;
	}

	static T Cursor<T>(string name) where T : SpellCursor {
		GameObject go = Kit.Make(name, holder);
		T c = Kit.Add<T>(go);
		c.goodCursor = Model(go, "Good", 0.1f);
		c.badCursor = Model(go, "Bad", 0.1f);
		c.neutralCursor = Model(go, "Neutral", 0.1f);
		c.radiusSphere = RadiusSphere;
		return c;
	}

	static BuildingPlacementCursor PlacementCursorTemplate() {
		GameObject go = Kit.Make("Placement Cursor", holder);
		BuildingPlacementCursor c = Kit.Add<BuildingPlacementCursor>(go);
		c.actualCube = Model(go, "Ghost", 1f);
		c.radiusSphere = RadiusSphere;
		c.goodColor = new Color(0, 1, 0, 0.5f);
		c.badColor = new Color(1, 0, 0, 0.5f);
		Kit.EventSounds(go, GameScene.Sounds, "OnPlaceBuilding");
		return c;
	}
}
