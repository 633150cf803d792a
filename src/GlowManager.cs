using UnityEngine;

/// <summary>
/// Ties the scene's GlowEffect to the "g" preference, on by default, and follows later changes;
/// with no GlowEffect it does nothing.
/// </summary>
public class GlowManager : MonoBehaviour
{
	private GlowEffect ge;
	
	void Start()
	{
		ge = (GlowEffect) GameObject.FindObjectOfType(typeof(GlowEffect));
		if (ge != null) {
			ge.enabled = GameConfig.instance.GetPref("g", true);
			GameConfig.instance.AddPrefCallback("g", GetDelegate());
		}
	}

	private PreferencesCallback GetDelegate()
	{
		return delegate(object v) {
			ge.enabled = (bool) v;
		};
	}
}
