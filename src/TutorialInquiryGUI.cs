/*
 * Asks whether to run the tutorial, then steps through its slides. The game is meta-paused while
 * the question or a slide is up. Yes advances NextSlide from -1; No, or running past the last
 * slide, calls CancelTutorial, which hides everything, resets the index and unpauses. The "st"
 * preference controls whether the question appears at all.
 */
using UnityEngine;

public class TutorialInquiryGUI : GUIBehavior {
  public bool tutorialPresentedFlag = false;
  public GUIComponentManager tutorialSlide;
  public ExpositionGUI[] slides;

  private int currentSlide = -1;

  public TutorialInquiryGUI() {}

  public override void Start() {
    // With the slide policy on, this inquiry is always cancelled, and the tutorialSlide object is
    // shown when the preference allows it. Otherwise the inquiry stays only while the preference
    // is true.
    bool setting = GameConfig.instance.GetPref("st", true);

    if(DistributionPolicy.useTutorialSlide) {
      CancelTutorial();
      if(setting) {
	tutorialSlide.gameObject.SetActiveRecursively(true);
      }
    }
    else {
      if(!setting) {
	CancelTutorial();
      }
    }
  }

  public override void OnEnable() {
    base.OnEnable();
    PauseState.SetMetaPaused(true);

    foreach(ExpositionGUI slide in slides) {
      slide.SetTutorialManager(this);
      slide.enabled = false;
    }
  }
  
  public override void OnSubGUI() {
    DoTutorialInquiryGUI();
  }
  
  private void DoTutorialInquiryGUI() {
    tutorialPresentedFlag = true;
    bool yes = false;
    bool no = false;

    GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent(GetMsg("DisplayName")), GUI.skin.window);
      GUILayout.Label(GetMsg("Description"));
      // The checkbox shows the inverse of the preference: checked means the preference is false
      // and the tutorial is not offered.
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
      GUILayout.BeginHorizontal();
        if(GUILayout.Button(GetMsg("Yes"))) {
          yes = true;
        }
        if(GUILayout.Button(GetMsg("No"))) {
          no = true;
        }
      GUILayout.EndHorizontal();
    GUILayout.EndArea();

    if(no || yes) {
      BroadcastMessage(
          "OnGameEvent", 
          new GameEvent(gameObject, "OnClick"),
          SendMessageOptions.DontRequireReceiver
      );
      this.enabled = false;
    }

    if(yes) {
      NextSlide();
    }
    else if(no) {
      CancelTutorial();
    }
  }

  public void NextSlide() {
    // Index -1 means no slide is showing yet, so nothing is hidden on the first step.
    if(currentSlide >= 0) {
    slides[currentSlide].enabled = false;
    }
    currentSlide++;
    if(currentSlide < slides.Length) {
      slides[currentSlide].enabled = true;
    }
    else {
      CancelTutorial();
    }
  }

  public void CancelTutorial() {
    tutorialPresentedFlag = true;
    this.enabled = false;
    foreach(ExpositionGUI slide in slides) {
      slide.enabled = false;
    }
    currentSlide = -1;
    PauseState.SetMetaPaused(false);
  }
}
