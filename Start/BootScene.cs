using UnityEngine;

/// <summary>
/// Build index 0: GameConfig, kept across loads with the grids, the supplemental properties and
/// messages and the named icon sets, and PorkFork, which loads the menu.
/// </summary>
public static class BootScene {
	public static void Build() {
		if (GameObject.FindObjectOfType(typeof(GameConfig)) == null) {
			GameObject config = Kit.Make("GameConfig");
			GameConfig gc = Kit.Add<GameConfig>(config);
			gc.grids = Kit.Texts("grids");
			gc.rounds = new TextAsset[0];
			gc.supplementalProperties = Kit.Texts("properties");
			gc.supplementalMessages = Kit.Texts("messages");
			gc.namedIconSets = IconSets();
		}
		Kit.Add<PorkFork>(Kit.Make("PorkFork"));
	}

	static NamedIconSet[] IconSets() {
		NamedIconSet[] sets = new NamedIconSet[GameScene.IconSets.Length];
		for (int i = 0; i < sets.Length; i++) {
			string name = GameScene.IconSets[i];
			sets[i] = new NamedIconSet();
			sets[i].name = name;
			sets[i].normalIcon = Kit.Blank(name + " icon");
			sets[i].activeIcon = Kit.Blank(name + " active icon");
			sets[i].disabledIcon = Kit.Blank(name + " disabled icon");
		}
		return sets;
	}
}
