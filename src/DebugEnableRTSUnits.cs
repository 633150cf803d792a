using UnityEngine;

/// <summary>
///   This button enables all units in the scene with the Tag "Units".
///   
///   Current usage: attach as component to a button GUI. Hit button once
///   to enable all units.
/// </summary>

public class DebugEnableRTSUnits : GUIBehavior {

	public bool hasEnabledUnits = false;
	
	Rect r = new Rect(10, 0, 180, 120);
	
	public override void OnSubGUI() {
		GUI.BeginGroup(layoutInfo.LayoutRect, "", "notitlewindow");
		if( GUI.Button(r, hasEnabledUnits ? "Done" : "Optimize") && !hasEnabledUnits) {
			hasEnabledUnits = true;
			
			foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Units")) {
				RTSUnit ru = (RTSUnit)(obj.GetComponent(typeof(RTSUnit)));
				ru.enabled = true;
			}
		}
		GUI.EndGroup();
	}
	
}
