/*
 * Draws a menu window titled with the chosen game name, with options, end-game and cancel buttons.
 * Each button first broadcasts an OnClick GameEvent to this object and its children, then acts: it
 * activates the options panel, calls GameOver(false) on the game-over panel, or reactivates the
 * game panel.
 */
using UnityEngine;

public class MenuMenuGUI : GUIBehavior {
	public MenuGUI		gameGui;
	public GameOverGUI	gameOverGui;
	public OptionsGUI	optionsGui;
	
	public override void OnSubGUI() {
		DoMenuGUI();
	}
	
	private void DoMenuGUI() {
		// An empty gameName falls back to the title "Menu".
		GUILayout.BeginArea(layoutInfo.LayoutRect,Util.GUIContent((GameConfig.instance.gameName != ""? GameConfig.instance.gameName : "Menu")),GUI.skin.window); {
			if(GUILayout.Button(GetMsg("OptionsMenu"))) {
				GameEvent e = new GameEvent(gameObject,"OnClick");
				gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
				optionsGui.gameObject.SetActiveRecursively(true);
			}
			GUILayout.FlexibleSpace();
			if(GUILayout.Button(GetMsg("EndGame"))) {
				GameEvent e = new GameEvent(gameObject,"OnClick");
				gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
				gameOverGui.GameOver(false);
			}
			
			GUILayout.FlexibleSpace();
			// Pressing the cancel input does the same as clicking this button.
			if(GUILayout.Button(GetMsg("CancelWithShortcut")) || InputHelper.GetCancelDown(false)) {
				GameEvent e = new GameEvent(gameObject,"OnClick");
				gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
				gameGui.gameObject.SetActiveRecursively(true);
			}
		} GUILayout.EndArea();
	}
}
