/*
 * Shows one tutorial image with a don't-ask-again checkbox. The game stays meta-paused from
 * OnEnable until Done or the cancel input is pressed. Either one unpauses, broadcasts a click
 * event and activates postSlideGUI.
 */
using UnityEngine;

public class TutorialSlide : GUIBehavior {
  public Texture2D slideImage;
  public GUIComponentManager postSlideGUI;

  public TutorialSlide() {
  }

  public override void OnEnable() {
    base.OnEnable();
    PauseState.SetMetaPaused(true);
  }
  
  public override void OnSubGUI() {
    GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent(GetMsg("DisplayName")), GUI.skin.window);

    GUILayout.Label(Util.GUIContent(slideImage));

    GUILayout.BeginHorizontal();
    // dont ask again stuffs
    bool oldValue = !GameConfig.instance.GetPref("st", true);
    bool newValue = GUILayout.Toggle(oldValue, GetMsg("DontAskAgain"));
    if(oldValue != newValue) {
      GameConfig.instance.SetPref("st", !newValue);
      BroadcastMessage(
		 "OnGameEvent", 
		 new GameEvent(gameObject, "OnClick"),
		 SendMessageOptions.DontRequireReceiver
      );
    }
    // end dont ask again stuff

    if(GUILayout.Button(GetMsg("Done")) || InputHelper.GetCancelDown()) {  
      PauseState.SetMetaPaused(false);
      BroadcastMessage(
		 "OnGameEvent", 
		 new GameEvent(gameObject, "OnClick"),
		 SendMessageOptions.DontRequireReceiver
      );
      postSlideGUI.gameObject.SetActiveRecursively(true);
    }
    GUILayout.EndHorizontal();

    GUILayout.EndArea();
  }
}
