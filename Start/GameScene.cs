using UnityEngine;

/// <summary>
/// The game scene (placeholder until it is written).
/// </summary>
public static class GameScene {
	/// <summary>The named icon sets GameConfig holds for the game's menus and waves.</summary>
	public static readonly string[] IconSets = new string[] { };

	public static void Build() {
	}
}
