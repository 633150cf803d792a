using UnityEngine;

/// <summary>
/// The game's scenes in build order. Unity would load them from scene files; here each is built
/// in code from the game's own classes.
/// </summary>
public static class Scenes {
	public const string GameScene = "Game";

	public static void Register() {
		Engine.RegisterScene("Boot", BootScene.Build);
		Engine.RegisterScene("Main Menu", MenuScene.Build);
		Engine.RegisterScene("Pork Menu", MenuScene.Build);
		Engine.RegisterScene(GameScene, global::GameScene.Build);
		Engine.RegisterScene("Post Roll", PostRollScene.Build);
	}
}
