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
}
