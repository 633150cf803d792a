/*
 * Shows a frame-rate readout while the "fps" preference is on, and follows later changes to it
 * through a preference callback. The number is refreshed every 30 OnSubGUI calls, which Unity
 * makes more than once per frame.
 */
using UnityEngine;

public class FPSGUI : GUIBehavior {
    Rect[] labelRects = new Rect[] { new Rect(0, 0, 26, 17), new Rect(26, 0, 35, 17) };
    string frameRate = "";
    int counter;

    public override void Start() {
        base.Start();
        enabled = GameConfig.instance.GetPref("fps", false);

        GameConfig.instance.AddPrefCallback("fps", delegate(object v) { enabled = ((bool) v); });
    }

    public override void OnSubGUI() {
        if (++counter == 30) {
            frameRate = GameConfig.instance.GetFrameRate().ToString("f0");
            counter = 0;
        }
        GUI.BeginGroup(layoutInfo.LayoutRect);
        GUI.Label(labelRects[0], GetMsg("FPS"), "leftlabel");
        GUI.Label(labelRects[1], frameRate, "rightlabel");
        GUI.EndGroup();
    }
}
