/*
 * Shows one tutorial slide as a window with a description and Continue and Cancel buttons, and
 * turns its region highlights on and off along with itself. SetTutorialManager must be called
 * before a button is pressed, since both buttons report to that manager.
 */
using UnityEngine;

public class ExpositionGUI : GUIBehavior {
    public GUIRegionHighlight[] highlights;

    protected TutorialInquiryGUI tutorialManager;
    public void SetTutorialManager(TutorialInquiryGUI tig) {
        tutorialManager = tig;
    }

    public override void OnEnable() {
        foreach (GUIRegionHighlight h in highlights) {
            if (!h.enabled) {
                h.enabled = true;
            }
        }
    }

    public override void OnDisable() {
        foreach (GUIRegionHighlight h in highlights) {
            if (h.enabled) {
                h.enabled = false;
            }
        }
    }

    public override void OnSubGUI() {
        if (!this.enabled) {
            return;
        }
        DoTutorialInquiryGUI();
    }

    private void DoTutorialInquiryGUI() {
        bool cont    = false;
        bool dontask = false;

        GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent(GetMsg("DisplayName")), GUI.skin.window);

        GUILayout.Label(GetMsg("Description"));

        GUILayout.BeginHorizontal();

        if (GUILayout.Button(GetMsg("Continue"))) {
            BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
           cont = true;
        }
        if (GUILayout.Button(GetMsg("Cancel"))) {
            BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
           dontask  = true;
        }

        GUILayout.EndHorizontal();
        GUILayout.EndArea();

        // Acted on after EndArea, so the area is closed before the manager changes slides; Cancel
        // wins if both were pressed in one pass.
        if (dontask) {
            tutorialManager.CancelTutorial();
        } else if (cont)  {
            tutorialManager.NextSlide();
        }
    }
}
