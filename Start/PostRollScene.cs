using UnityEngine;

/// <summary>
/// "Post Roll": the screen shown when an unlicensed copy quits.
/// </summary>
public static class PostRollScene {
	public static void Build() {
		PostRoll postRoll = Kit.Add<PostRoll>(Kit.Make("PostRoll"));
		postRoll.postRollTexture = Kit.Blank("post roll");
	}
}
