using UnityEngine;

/// <summary>
/// Ties a light to the "l" preference with a small random intensity spread. While the frame rate is
/// under 10, each frame may switch the light off and mark it autoDisabled.
/// </summary>
public class OptionalLight : MonoBehaviour
{
	private bool autoDisabled = false;
	
	void Start()
	{
		// Make them not all the same to emulate "realness"
		light.intensity *= Random.Range(0.95f, 1.05f);

		light.enabled = GameConfig.instance.GetPref("l", true);
		GameConfig.instance.AddPrefCallback("l", GetDelegate());
	}

	private PreferencesCallback GetDelegate()
	{
		return delegate(object v) {
			if (this == null || this.light == null) {
				// We're in trouble.
				return;
			}
			light.enabled = (bool) v;
			if (!light.enabled) {
				autoDisabled = false;
			}
		};
	}
	
	public void Update()
	{
		// Disable it going forward if the framerate drops below 10fps.
		light.enabled = GameConfig.instance.GetPref("l", true) && !autoDisabled; 
		// About one frame in five passes the random test; an auto-disabled light stays off until
		// the frame rate is back at 20.
		if (light.enabled && GameConfig.instance.GetFrameRate() < 10.0f && Random.Range(0.0f, 1.0f) >= 0.8f) {
			autoDisabled = true;
			light.enabled = false;
		} else if (!light.enabled && GameConfig.instance.GetFrameRate() >= 20.0f && autoDisabled) {
			light.enabled = true;
			autoDisabled = false;
		}
	}

}
