/*
 * A side menu that sizes its window in Awake and draws its buttons each pass. Awake adds 26 pixels
 * for each button it expects from platform, licence state and DistributionPolicy flags, plus 50,
 * into layoutInfo.ySize; DoMiscMenuGUI tests the same conditions when drawing. Buttons open other
 * GUI objects or URLs, or quit, and the debug fields make the menu act as an unregistered copy
 * with a given remaining time.
 */
using UnityEngine;


public class MiscMenuGUI : MenuGUI {
  public OptionsGUI optionsGui;
  public CreditsGUI creditsGui;
  public HighScoreGUI scoreGui;
  public RegisterGUI registerGui;
  public MotdGUI motdGui;
  public bool debugFakeUnregistered = false;
  public int debugFakeRemainingTime = 0;
  public string macURL = "http://downloads.example/uploads/games/woa/When_Orcs_Attack.dmg.zip";
  public string windowsURL = "http://downloads.example/uploads/games/woa/When_Orcs_Attack.zip";

  public void Awake() {
    // The news window is made active as soon as this menu wakes.
    motdGui.gameObject.SetActiveRecursively(true);
    int newheight = 0;
    int defaultheight = 26;
    newheight += defaultheight; // News.
    newheight += defaultheight; // High Scores.
    newheight += defaultheight; // Options.
    if ( DistributionPolicy.showCreditsButton ) {
      newheight += defaultheight; // Credits, Title, Domain, etc.
    }
    if ( MachineCapabilities.isWebPlayer && !debugFakeUnregistered ) {
      if ( DistributionPolicy.showDownloadButton ) {
        newheight += defaultheight; // Download for Mac/Windows.
      }
    } else {
      if ( !VersionCheck.instance.IsProperlyLicensed() || debugFakeUnregistered ) {
        newheight += defaultheight; // Buy.
        newheight += defaultheight; // Register.
      }
      newheight += defaultheight; // Update. (I want to say 'always assume we have updates enabled', but who knows?)
    }
    if ( DistributionPolicy.showTAFButton ) {
      newheight += defaultheight; // Tell a Friend.
    }
    if ( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ) {
      newheight += defaultheight; // Exit.
    }
    // A web player showing credits and download but no tell-a-friend counts News, High Scores,
    // Options, Credits and Download: 5 × 26 = 130, plus 50 gives 180.
    layoutInfo.ySize = newheight + 50;
  }

  public override void OnSubGUI() {
    DoMiscMenuGUI();
  }

  private void DoMiscMenuGUI() {
    // Copied every pass so VersionCheck follows the inspector toggle.
    VersionCheck.instance.debugFakeUnregistered = debugFakeUnregistered;
    GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent(GetMsg("DisplayName")), GUI.skin.window);
    if( GUILayout.Button("News") ) {
      BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
      motdGui.ShowNews();
    }
    if ( GUILayout.Button("High Scores") ) {
      BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
      scoreGui.gameObject.SetActiveRecursively(true);
    }
    if ( GUILayout.Button("Options") ) {
      BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
      optionsGui.gameObject.SetActiveRecursively(true);
    }
    if ( DistributionPolicy.showCreditsButton ) {
      if ( GUILayout.Button("Credits") ) {
        BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
        creditsGui.gameObject.SetActiveRecursively(true);
      }
      // This flexible space is added only when the credits button is drawn.
      GUILayout.FlexibleSpace();
    }
    if ( MachineCapabilities.isWebPlayer && !debugFakeUnregistered ) {
      if ( DistributionPolicy.showDownloadButton ) {
        if ( MachineCapabilities.CurrentOS == OS.Mac ) {
          if ( GUILayout.Button("Download for MacOS X Now!")) {
            BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
            Application.OpenURL(macURL);
            if ( Screen.fullScreen || Application.isEditor ) {
              ModalDialogGUI.Show(GetMsg("FYI"), GetMsg("FYISite"), 350, 200);
            }
          }
        } else if ( MachineCapabilities.CurrentOS == OS.Windows ) {
          if ( GUILayout.Button("Download for Windows Now!")) {
            BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
            Application.OpenURL(windowsURL);
            if ( Screen.fullScreen || Application.isEditor ) {
              ModalDialogGUI.Show(GetMsg("FYI"), GetMsg("FYISite"), 350, 200);
            }
          }
        }
      }
    } else {
      if ( !VersionCheck.instance.IsProperlyLicensed() || debugFakeUnregistered ) {
        // This holds RemainingDemoTime's result, so pct is remaining time over allowed time.
        int elapsed = VersionCheck.instance.RemainingDemoTime();
        int demoLimitSeconds = VersionCheck.instance.allowedDemoTime;
        float pct = (float)elapsed / (float)demoLimitSeconds;
        if ( debugFakeUnregistered ) {
          pct = (float)debugFakeRemainingTime / (float)demoLimitSeconds;
        }
        // 900 of 1800 seconds left gives pct 0.5 and (int)(0.5 × 30) = 15 minutes; negative
        // results clamp to 0.
        int TrialTimeLeftInMinutes = (int)(pct * (demoLimitSeconds/60f));
        if ( TrialTimeLeftInMinutes < 0 ) {
          TrialTimeLeftInMinutes = 0;
        }
        // Both colors share the pulsing alpha; Colorx.Slerp takes the reddish d as start and
        // greenish e as end, with pct as the parameter.
        float thing = 0.5f + Mathf.PingPong(Time.time*2, 0.5f);
        Color c = new Color(1.0f, 0.5f, 0.5f, thing);
        Color d = c;
        Color e = new Color(0.5f, 1.0f, 0.5f, thing);
        Util.GUIPushColor(Colorx.Slerp(d, e, pct));
        if ( GUILayout.Button("Buy [" + TrialTimeLeftInMinutes + " trial minutes left!]") ) {
          BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
          Application.OpenURL(VersionCheck.instance.buyUrl);
          if ( Screen.fullScreen || Application.isEditor ) {
            ModalDialogGUI.Show(GetMsg("FYI"), GetMsg("FYISite"), 350, 200);
          }
        }
        Util.GUIPopColor();
        if ( GUILayout.Button("Register") ) {
          BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
          registerGui.gameObject.SetActiveRecursively(true);
        }
      }
      // Shown when the newest version reported is non-empty and differs from this build's Version
      // property.
      if ( (string)properties[Property.Version] != VersionCheck.instance.newestVersion && VersionCheck.instance.newestVersion != "" ) {
        Color gc = GUI.color;
        Color newColor = new Color(1.0f, 1.0f, 1.0f, 0.5f + Mathf.PingPong(Time.time*2, 0.5f));
        // Multiplying by white with a pulsing alpha keeps the current color's RGB and only varies
        // its alpha.
        Util.GUIPushColor(gc * newColor);
        if ( GUILayout.Button("Download Update!") ) {
          BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
          Application.OpenURL(VersionCheck.instance.downloadUrl);
          if ( Screen.fullScreen || Application.isEditor ) {
            ModalDialogGUI.Show(GetMsg("FYI"), GetMsg("FYISite"), 350, 200);
          }
        }
        Util.GUIPopColor();
      }
    }
    if ( DistributionPolicy.showTAFButton ) {
        if ( GUILayout.Button("Tell a Friend About This Game") ) {
          BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
          Application.OpenURL(GetMsg("TAF"));
        if ( Screen.fullScreen || Application.isEditor ) {
          ModalDialogGUI.Show(GetMsg("FYI"), GetMsg("FYIEmail"), 350, 200);
        }
      }
    }

    // The exit button appears only in standalone Windows and Mac players.
    if ( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ) {
      GUILayout.FlexibleSpace();
      if ( GUILayout.Button("Exit") ) {
        BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
        Application.Quit();
      }
    }
    GUILayout.EndArea();
  }
}
