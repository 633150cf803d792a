/*
 * Typing the keys of code in order, each within four seconds of the last, flags the player as
 * cheating and adds 10000 gold. The component disables itself unless the build is properly
 * licensed.
 */
using UnityEngine;

public class CheatCode : MonoBehaviour {
	public string code = "";
	private float elapsedTime = 0.0f;
	private int index = 0;

	private void Start() {
		if (!VersionCheck.instance.IsProperlyLicensed()) {
			enabled = false;
		}
	}

	private void Update() {
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= 4.0f) {
			elapsedTime = 0.0f;
			index = 0;
		}
		string key = "" + code[index];
		if (Input.GetKeyDown(key)) {
			++index;
			elapsedTime = 0.0f;
			if (index >= code.Length) {
				if (Player.instance != null) {
					Player.instance.Cheated = true;
					Player.instance.AddGold(10000);
				}
				index = 0;
				elapsedTime = 0.0f;
			}
		} else if (Input.anyKeyDown) {
			index = 0;
			elapsedTime = 0.0f;
		}
	}
}
