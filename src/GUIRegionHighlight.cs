using UnityEngine;

// Flashes an onscreen GUI control, useful for highlighting an action in a Training Slide
public partial class GUIRegionHighlight : GUIBehavior {

    public GameObject guiSet;

    public string classOfObjectToHighlight;

    private float elapsedTime;
    private GUIBehavior targetObj;
    private Color originalColor = Color.red;

    public override void OnEnable() {
        elapsedTime = 0;
        if(guiSet != null) {
            targetObj = (GUIBehavior)(guiSet.GetComponent(classOfObjectToHighlight));
            originalColor = targetObj.multiplyColor;
        }
    }

    public override void OnDisable() {
        if(targetObj != null) {
            targetObj.multiplyColor = originalColor;
        }
    }

    // The manager keeps calling this after the highlight is disabled (OnDisable above does not
    // unregister it), so only an enabled highlight flashes. Once a second the highlighted panel's
    // colour swings from its own to red and back; time advances once per frame, on the repaint
    // pass.
    public override void OnSubGUI() {
        if(!this.enabled || targetObj == null) {
            return;
        }
        if(Event.current.type == EventType.Repaint) {
            elapsedTime += Time.deltaTime;
        }
        float fade = 1.0f - Mathf.PingPong(elapsedTime * 2.0f, 1.0f);
        targetObj.multiplyColor = originalColor * new Color(1.0f, fade, fade, 1.0f);
    }
}
