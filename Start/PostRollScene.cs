using UnityEngine;

/// <summary>
/// "Post Roll": the screen an unlicensed copy shows when the player quits, with the trial time
/// left read through the version check.
/// </summary>
public static class PostRollScene {
	public static void Build() {
		Kit.BaseProperties();
		Kit.Add<VersionCheck>(Kit.Make("VersionCheck"));
		PostRoll postRoll = Kit.Add<PostRoll>(Kit.Make("PostRoll"));
		postRoll.skin = Kit.Skin("Post Roll Skin");
		postRoll.postRollTexture = Kit.Blank("post roll");
	}
}
