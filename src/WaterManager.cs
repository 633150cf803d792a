/*
 * Switches the scene's day or night water backdrop, the skybox material and the mountains to match
 * a water type and the "w" preference. Start applies the stored type and registers a preference
 * callback that applies it again whenever the preference changes. SetWaterType is the one place
 * where these objects and the skybox are toggled.
 */
using UnityEngine;

public class WaterManager : MonoBehaviour {
	private static WaterManager s_Instance;
	public static WaterManager instance { 
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(WaterManager)) as WaterManager;
				if (s_Instance == null) {
					Debug.Log ("Could not locate a WaterManager object.  You have to have exactly one WaterManager in the scene.");
				}
				else {
					// Runs setup on the found object before it is handed out.
					s_Instance.Start();
				}
			}
			
			return s_Instance;
		}
	}
	
	public GameObject	day;
	public GameObject	night;
	public GameObject	mountains;
	public Material		daySky;
	public Material		nightSky;
	
	protected WaterType whichWaterToUse;
	
	void Start() {
		SetWaterType(whichWaterToUse);
		
		GameConfig.instance.AddPrefCallback("w", GetDelegate());
	}
	
	public void SetWaterType(WaterType newType) {
		// The preference defaults to true when it is unset. When it is false, both backdrops, the
		// mountains and the skybox are turned off, whatever the type.
		bool niceSkies = GameConfig.instance.GetPref("w", true);
		whichWaterToUse = newType;
		// The main camera must carry a Skybox component, because sky.enabled is set on every call.
		Skybox sky = (Skybox) Camera.main.GetComponent(typeof(Skybox));
		
		// Trigger changes on the water backdrop
		
		switch (whichWaterToUse) {
		case WaterType.Day:
			if (niceSkies) {
				day.SetActiveRecursively(true);
				sky.material = daySky;
			}
			else {
				day.SetActiveRecursively(false);
			}
			night.SetActiveRecursively(false);
			break;
		case WaterType.Night:
			day.SetActiveRecursively(false);
			if (niceSkies) {
				night.SetActiveRecursively(true);
				sky.material = nightSky;
			}
			else {
				night.SetActiveRecursively(false);
			}
			break;
		}
		
		// Adjust the mountains and camera look depending on whether niceSkies are turned
		// on or not.
		if (niceSkies) {
			mountains.SetActiveRecursively(true);
			sky.enabled = true;
		}
		else {
			mountains.SetActiveRecursively(false);
			sky.enabled = false;
		}
	}
	
	private PreferencesCallback GetDelegate() {
		PreferencesCallback pc = delegate(System.Object v) {
			// The new preference value is ignored, since SetWaterType reads the preference again
			// itself.
			SetWaterType(whichWaterToUse);
		};
		return pc;
	}
}
