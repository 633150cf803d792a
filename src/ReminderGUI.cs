using UnityEngine;

/**
 * Modal menu to enforce the time limit on the demo version.
 */
public class ReminderGUI : MenuGUI
{
  /**
   * How much actual demo time remains. This is set once, from PlayerPrefs
   */
	public int secondsRemaining;
	public MenuGUI gameGui;
	protected bool isSubmitted = false;
	
  /**
   * Escaping from games by entering credentials is more difficult
   * if we return you to the Menu afterward.
   */
	public bool doForceToScene0 = true;
	

	protected string email = "";
	
	public override void Start() {
		// Licensed copies skip the reminder and reopen the game menu at once.
		if (VersionCheck.instance.IsProperlyLicensed()) {
			gameGui.gameObject.SetActiveRecursively(true);
		} else {
			// Ratio and product cancel out, so the result is the remaining time truncated to whole
			// seconds. A total of zero gives NaN, and the cast then yields an unspecified value.
			int allowed = VersionCheck.instance.RemainingDemoTime();
			int total = VersionCheck.instance.allowedDemoTime;
			float pct = (float)allowed / (float)total;
			secondsRemaining = (int) (pct * total);
			// Expired time is clamped to zero, which shows the Buy/Quit view.
			if (secondsRemaining < 0) secondsRemaining = 0;
		}
	}
	
	public override void OnSubGUI() {
		DoReminderGUI();
	}
	
	private void DoReminderGUI() {
		GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent(GetMsg("DisplayName")), GUI.skin.window);
		
		if (secondsRemaining > 0) {
			// Minutes are rounded down, so 119 seconds shows as 1.
			GUILayout.Label(GetMsg("Description").Replace("@TRIALREMAINING@", ((int)(secondsRemaining / 60)).ToString()));
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(GetMsg("CancelWithShortcut")) || InputHelper.GetCancelDown(false)) {
				BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnClick"), SendMessageOptions.DontRequireReceiver);
				// Leaving the dialog unpauses the game before the game menu comes back.
				PauseState.SetMetaPaused(false);
				gameGui.gameObject.SetActiveRecursively(true);
			}
		} else {
			GUILayout.Label(GetMsg("Expired"));
			GUILayout.FlexibleSpace();
			
      GUILayout.BeginHorizontal();
			if (GUILayout.Button(GetMsg("Buy"))) {
				BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnClick"), SendMessageOptions.DontRequireReceiver);
				Application.OpenURL(VersionCheck.instance.buyUrl);
				// Warn about fullscreen. But only in the editor or for windowed mode.
				if (Screen.fullScreen || Application.isEditor) {
				  ModalDialogGUI.Show(GetMsg("FYI"), GetMsg("FYISite"), 350, 200);
				}
				if (doForceToScene0) {
				  PauseState.SetMetaPaused(false);
				  // The pause state is saved before the level switch so it is not lost.
				  PauseState.Flush(); // store it
				  Application.LoadLevel(0); // nowhere near the game, out of memory sensitive areas
				}
			}
			if (GUILayout.Button(GetMsg("Quit"))) {
				BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnClick"), SendMessageOptions.DontRequireReceiver);
				Application.Quit();
			}
			// Return to menu is offered only when forcing back to scene 0 is enabled.
			if (doForceToScene0 && GUILayout.Button(GetMsg("ReturnToMenu"))) {
				BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnClick"), SendMessageOptions.DontRequireReceiver);
				PauseState.SetMetaPaused(false);
				PauseState.Flush(); // store it
				Application.LoadLevel(0); // nowhere near the game, out of memory sensitive areas
			}
			GUILayout.EndHorizontal();
		}
		
		GUILayout.EndArea();
	}
}
