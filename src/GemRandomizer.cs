using UnityEngine;

/// <summary>
/// Shows one randomly chosen gem template with a random fully saturated hue and deactivates the
/// rest. It points the bounce landing effect and pickup sound at "OnGem" plus the 1-based index,
/// then removes itself.
/// </summary>
public class GemRandomizer : MonoBehaviour {

	public GameObject[] templates;
	public ObjectBouncer bouncer;

	void Start () {
		int winnerIndex = Random.Range(0, templates.Length);
		GameObject winner = templates[winnerIndex];
		winner.renderer.enabled = true;
		Material mat = winner.renderer.materials[0];
		mat.color = new HSBColor(Random.Range(0.0f, 1.0f), 1, 1, 1).ToColor();
		foreach (GameObject template in templates) {
			if (template != winner) {
				template.active = false;
			}
		}
		string effect = "OnGem" + (winnerIndex+1);
		bouncer.LandEffect = effect;
		SoundEventHandler seh = (SoundEventHandler) this.GetComponent(typeof(SoundEventHandler));
		seh.Remap("OnPickup", effect);
		Destroy(this);
	}
}
