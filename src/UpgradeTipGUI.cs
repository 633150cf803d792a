/*
 * Shows an upgrade tip until the player closes it. It appears only once lives left differ from the
 * initial count, and only while the player owns buildings, none of them upgraded. Both flags are
 * static, so they hold across instances of this component.
 */
using UnityEngine;

public class UpgradeTipGUI : GUIBehavior {
  static private bool acknowledgedTip;
  static private bool hasUpgrades;

	public UpgradeTipGUI() {}

  public override void OnSubGUI() {
    DoUpgradeTipGUI();
  }

  private bool HasNoUpgrades() {
    bool playerHasBuildings = false;

    // Scans every RTSBuilding on each call. A building with a previousBuilding counts as an
    // upgrade, and hasUpgrades stays true once set.
    RTSBuilding[] rtsBuildings = (RTSBuilding[])FindObjectsOfType(typeof(RTSBuilding));
    foreach(RTSBuilding building in rtsBuildings) {
      if(building.owner == Player.instance.gameObject) {
	playerHasBuildings = true;
	if(building.previousBuilding != null) {
	  hasUpgrades = true;
	}
      }
    }

    return playerHasBuildings && !hasUpgrades;
  }
  
  private void DoUpgradeTipGUI() {
    bool newGame = Player.instance.InitialLives == Player.instance.LivesLeft;
    if(!acknowledgedTip && !newGame && HasNoUpgrades()) {
    GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent("Did you know..."), GUI.skin.window);
				GUILayout.Space(20);
				GUILayout.Label("TIP: Tower upgrades are a great way to get more Orc smash for your gold.  Click on a tower and click the Upgrade button.");
				GUILayout.FlexibleSpace();
      GUILayout.BeginHorizontal();
      GUILayout.BeginVertical();
      GUILayout.EndVertical();
      GUILayout.BeginVertical();
      GUILayout.EndVertical();
				if(GUILayout.Button("Close")) {
	  acknowledgedTip = true;
				}
			GUILayout.EndHorizontal();
		GUILayout.EndArea();
		}
	}
}
