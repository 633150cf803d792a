/*
 * Draws the current wave's label and number in a fixed panel. Initialize builds the text and
 * styles once and refreshes the wave number on every call. OnSubGUI calls it whenever waveNum
 * differs from the current wave id.
 */
using UnityEngine;

public class StatusGUI : GUIBehavior {
  /// <summary>
  /// Offsets inside the group: the title on top and the wave number below it.
  /// </summary>
  private Rect[] labelRects = new Rect[2] {
    new Rect( 17, 10, 86, 20),
    new Rect( 17, 20, 86, 70)
  };
  protected bool initialized = false;
  protected string msg;
  protected string wave;
  protected int waveNum = -1;
  protected GUIStyle window;
  protected GUIStyle title;
  protected GUIStyle number;

  protected void Initialize() {
    if(!initialized) {
      initialized = true;
      
      msg = GetMsg("Wave");
      window = Util.CustomStyle("unwindow");
      title = Util.CustomStyle("wavetitle");
      number = Util.CustomStyle("wavenumber");

    }
    wave = Player.instance.CurrentWave.waveID.ToString();
  }

  public override void OnSubGUI() {
    if(waveNum != Player.instance.CurrentWave.waveID) {
      Initialize();
    }

    GUI.BeginGroup(layoutInfo.LayoutRect, window);
      GUI.Label(labelRects[0], msg, title);
      GUI.Label(labelRects[1], wave, number);
    GUI.EndGroup();
  }
}
