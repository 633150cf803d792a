/*
 * Runs a hardware check before the game menu. It fits quality and the "g" and "l" preferences to
 * what MachineCapabilities reports, and shows a setup window only when something changed, errors
 * exist or display is forced. When nothing needs showing, or on a web player, Initialize stores
 * "ffr" and activates the game panel. Otherwise OnSubGUI holds the window back until the next
 * Layout event and then draws it on every pass. Errors turn the button into Quit.
 */
using UnityEngine;

public class SetupGUI : GUIBehavior {
	public Texture2D			warningIcon;
	public bool					forceDisplayInEditor = false;
	public MenuGUI				gameGui;
	/// <summary>
	/// A means Initialize asked for the window. B is set at the following Layout event, so drawing
	/// always begins with a Layout pass.
	/// </summary>
	protected bool				readyToDisplayA		 = false;
	protected bool				readyToDisplayB		 = false;
	protected Vector2			scrollPos;
	
	public override void OnSubGUI() {
		// While Initialize keeps returning false, both flags stay false and it runs again on each
		// OnSubGUI call.
		if(GameConfig.instance != null && !readyToDisplayA && !readyToDisplayB) {
			readyToDisplayA = Initialize();
		} else if(readyToDisplayA && Event.current.type == EventType.Layout) {
			readyToDisplayA = false;
			readyToDisplayB = true;
		}
		if(readyToDisplayB) {
			DoSetupGUI();
		}
	}
	
	public bool Initialize() {
		MachineCapabilities.Init();
		
		// These two caps run before the "ffr" early exit, so they apply on every run.
		if(MachineCapabilities.Bloom == Capability.NotAllowed) {
			GameConfig.instance.SetPref("g",false);
		}
		
		if((int) QualitySettings.currentLevel > MachineCapabilities.MaxQualitySetting) {
			QualitySettings.currentLevel = (QualityLevel) MachineCapabilities.MaxQualitySetting;
		}

		if(GameConfig.instance.GetPref("ffr",false)) {
			// With "ffr" set, the window is skipped unless this is the OSX editor and
			// forceDisplayInEditor is on.
			if(Application.platform != RuntimePlatform.OSXEditor || !forceDisplayInEditor) {
				gameGui.gameObject.SetActiveRecursively(true);
				return false;
			}
		}
				
		// Counts settings moved to recommended values; for example, lowering quality and switching
		// "g" off gives 2, which shows the window.
		int changedSettingCount = 0;
		if((int) QualitySettings.currentLevel > MachineCapabilities.RecommendedQualitySetting) {
			QualitySettings.currentLevel = (QualityLevel) MachineCapabilities.RecommendedQualitySetting;
			changedSettingCount++;
		}
		
		bool oldBool = GameConfig.instance.GetPref("g",false);
		// "g" becomes true only when Bloom is Allowed, so any other capability value turns it off;
		// the before and after values are compared to count a change.
		GameConfig.instance.SetPref("g",MachineCapabilities.Bloom == Capability.Allowed);
		if(oldBool != GameConfig.instance.GetPref("g",false)) {
			changedSettingCount++;
		}
	
		oldBool = GameConfig.instance.GetPref("l",false);
		GameConfig.instance.SetPref("l",MachineCapabilities.OptionalLights == Capability.Allowed);
		if(oldBool != GameConfig.instance.GetPref("l",false)) {
			changedSettingCount++;
		}
		
		// A web player always takes this path, whatever the count or errors.
		if((changedSettingCount == 0 && MachineCapabilities.Errors.Count == 0 && !forceDisplayInEditor) || MachineCapabilities.isWebPlayer) {
			GameConfig.instance.SetPref("ffr",true);
			gameGui.gameObject.SetActiveRecursively(true);
			return false;
		}
		
		return true;
	}
	
	private void DoSetupGUI() {
		GUILayout.BeginArea(layoutInfo.LayoutRect,Util.GUIContent(GetMsg("DisplayName")),GUI.skin.window); {
			GUILayout.Label(GetMsg("StartupNotice"));

			if(MachineCapabilities.Errors.Count > 0) {
				GUILayout.Label(GetMsg("ErrorsHeader"),GUI.skin.customStyles[1]);
				scrollPos = GUILayout.BeginScrollView(scrollPos);
				foreach(string s in MachineCapabilities.Errors) {
					GUILayout.Label(new GUIContent(s,warningIcon),GUI.skin.customStyles[1]);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndScrollView();
			} else {
				GUILayout.Label(GetMsg("Description"));
				if(MachineCapabilities.CurrentOS == OS.Windows) {
					GUILayout.Space(20);
					GUILayout.Label(GetMsg("DriverWarning"),GUI.skin.customStyles[0]);
				}
				GUILayout.Space(20);
				if(MachineCapabilities.Warnings.Count > 0) {
					GUILayout.Label(GetMsg("WarningsHeader"),GUI.skin.customStyles[1]);
					scrollPos = GUILayout.BeginScrollView(scrollPos);
					foreach(string s in MachineCapabilities.Warnings) {
						GUILayout.Label(new GUIContent(s,warningIcon),GUI.skin.customStyles[1]);
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndScrollView();
				}
			}
			
			// The cancel input also triggers this button, so when errors exist it quits the
			// application.
			if(GUILayout.Button(GetMsg(MachineCapabilities.Errors.Count > 0 ? "QuitWithShortcut" : "ContinueWithShortcut")) || InputHelper.GetCancelDown(false)) {
				GameEvent e = new GameEvent(gameObject,"OnClick");
				gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
				if(MachineCapabilities.Errors.Count > 0) {
					Application.Quit();
				} else {
					gameGui.gameObject.SetActiveRecursively(true);
				}
			}
		} GUILayout.EndArea();
	}
}
