/*
 * Draws the imageToShow texture in an "unwindow"-styled area with flexible space below it, and
 * unpauses when an OnLevelLoaded message arrives.
 */
using UnityEngine;

public class TitleGUI : GUIBehavior {
	public Texture2D imageToShow;
	
	private void OnLevelLoaded() {
		PauseState.SetPaused(false);
	}
	
	public override void OnSubGUI() {
		DoTitleGUI();
	}
	
	private void DoTitleGUI() {
		GUILayout.BeginArea(layoutInfo.LayoutRect,Util.GUIContent(""),"unwindow"); {
			GUILayout.Label(Util.GUIContent(imageToShow));
			GUILayout.FlexibleSpace();
		} GUILayout.EndArea();
	}
	
	public void Awake() {
		SanityCheck();
	}
	
	public void SanityCheck() {
	}
}
