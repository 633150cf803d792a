/*
 * Draws a modal options window with Graphics, Audio and Other tabs on each OnSubGUI pass. Quality,
 * run-in-background and preference checkboxes take effect at once and broadcast an OnClick event.
 * The chosen resolution and full-screen flag are only held in fields until Done or cancel applies
 * them and reactivates gameGui. Tab, quality and resolution labels are built on first draw and
 * then reused.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Modal menu to override display settings.
 */
public class OptionsGUI : GUIBehavior
{
	public MenuGUI gameGui;
	protected GlowEffect glowEffect;

	protected string[] Tabs;
	protected string[] QualityLevels;
	private Vector2 scrollPos;
	/// <summary>
	/// Built once, from the first resolution list passed in, and reused on later frames.
	/// </summary>
	private string[] resolutionLabels;

	public override void Start()
	{
		base.Start();
		glowEffect = (GlowEffect) FindObjectOfType(typeof(GlowEffect));
	}

	public override void OnSubGUI()
	{
		DoOptionsGUI();
	}

	private int selectedTab;
	/// <summary>
	/// Seeded from the current display mode when the component is created, so the list opens on the
	/// active mode.
	/// </summary>
	private Resolution selectedResolution = MachineCapabilities.CurrentResolution;
	private bool wantFullScreen = MachineCapabilities.IsFullScreen;
	
	/// <summary>
	/// Equal also compares the refresh rate. Equivalent checks only the size, which is used to spot
	/// the maximum resolution at any rate.
	/// </summary>
	private static bool ResolutionsAreEqual(Resolution a, Resolution b) {
    return a.width == b.width && a.height == b.height && a.refreshRate == b.refreshRate;
  }
	
	private static bool ResolutionsAreEquivalent(Resolution a, Resolution b) {
    return a.width == b.width && a.height == b.height;
  }
  
  private Resolution FancySelectionList(List<Resolution> resolutions, Resolution currentSelection, Resolution persistentCurrentSelection) {
    if (resolutionLabels == null) {
      resolutionLabels = new string[resolutions.Count];
      for (int i = 0, len = resolutionLabels.Length; i < len; i++) {
        // For example, 1280x720 at 60 becomes "1280x720 [60Hz]", while a refresh rate of 0 or less
        // drops the bracket.
        resolutionLabels[i] = resolutions[i].width + "x" + resolutions[i].height + 
                (resolutions[i].refreshRate <= 0 ? "" : " [" + resolutions[i].refreshRate + "Hz]");
			}
		}
    
    // If no entry equals the current selection, j ends at the list length, the grid shows no
    // row as chosen and, until a row is chosen, the current selection is kept.
    int j = 0;
    for (j = 0; j < resolutionLabels.Length; j++) {
      if (ResolutionsAreEqual(currentSelection, resolutions[j])) {
        break;
      }
    }
    scrollPos = GUILayout.BeginScrollView(scrollPos);
    j = GUILayout.SelectionGrid(j, resolutionLabels, 1, "selectionbutton");
    GUILayout.EndScrollView();
    // In the editor the current resolution is always returned, so picking a row there has no
    // effect.
    if (Application.isEditor) {
      return MachineCapabilities.CurrentResolution;
    }
    return j < resolutions.Count ? resolutions[j] : currentSelection;
  }
  
	private void DoOptionsGUI() {
		GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent(GetMsg("DisplayName")), GUI.skin.window);

		if (Tabs == null) {
			Tabs = new string[] { GetMsg("Options.TabGraphics"), GetMsg("Options.TabAudio"), GetMsg("Options.TabOther") };
		}
		selectedTab = GUILayout.SelectionGrid(selectedTab, Tabs, 3, "selectionbutton");
		GUILayout.Space(15);

		switch (selectedTab) {
		  // Graphics tab
		case 0:
			GUILayout.BeginHorizontal();

			GUILayout.BeginVertical(GUILayout.Width((layoutInfo.LayoutRect.width - 15)/2));
				GUILayout.Label(GetMsg("RenderingOptions"));
				if (QualityLevels == null) {
					// Row k is labelled NA when MaxQualitySetting is below k, and row 0 is always
					// offered.
					QualityLevels = new string[] { GetMsg("RenderingOptions.Fastest"), GetMsg(MachineCapabilities.MaxQualitySetting < 1 ? "RenderingOptions.NA" : "RenderingOptions.Fast"), GetMsg(MachineCapabilities.MaxQualitySetting < 2 ? "RenderingOptions.NA" : "RenderingOptions.Simple"), GetMsg(MachineCapabilities.MaxQualitySetting < 3 ? "RenderingOptions.NA" : "RenderingOptions.Good"), GetMsg(MachineCapabilities.MaxQualitySetting < 4 ? "RenderingOptions.NA" : "RenderingOptions.Beautiful"), GetMsg(MachineCapabilities.MaxQualitySetting < 5 ? "RenderingOptions.NA" : "RenderingOptions.Fantastic") };
				}
				
				// A pick above the machine maximum is clamped. With a maximum of 3, choosing row 5
				// sets level 3, so NA rows cannot take effect.
				int globalQuality = GUILayout.SelectionGrid((int)QualitySettings.currentLevel, QualityLevels, 1, "selectionbutton");
				if (globalQuality > MachineCapabilities.MaxQualitySetting)
				  globalQuality = MachineCapabilities.MaxQualitySetting;
				// The quality is written and the event sent only when the level actually changes.
				if (globalQuality != (int)QualitySettings.currentLevel) {
					BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnClick"), SendMessageOptions.DontRequireReceiver);
					QualitySettings.currentLevel = (QualityLevel)globalQuality;
				}

				GUILayout.FlexibleSpace();
			GUILayout.EndVertical();			
			
			// video mode vertical
      if (!MachineCapabilities.isWebPlayer) {
  			GUILayout.BeginVertical(GUILayout.Width((layoutInfo.LayoutRect.width - 15)/2));
          GUILayout.Label(GetMsg("VideoMode"));
          selectedResolution = FancySelectionList(MachineCapabilities.Resolutions, 
            selectedResolution, Screen.currentResolution);
          // At the maximum size, the toggle's result is discarded and full screen is forced when
          // Done is pressed.
          if (!ResolutionsAreEquivalent(selectedResolution, MachineCapabilities.MaxResolution)) {
            wantFullScreen = GUILayout.Toggle(wantFullScreen, GetMsg("FullScreenOption"));
          } else {
            GUILayout.Toggle(true, GetMsg("FullScreenOnly")); // semi-lock
          }
          
          GUILayout.FlexibleSpace();
        GUILayout.EndVertical();			
      }

  		GUILayout.EndHorizontal();

		  GUILayout.Space(15);
		  GUILayout.Label(GetMsg("GraphicalFeatures"));
			// The glow checkbox is offered only when bloom is not ruled out for this machine.
			if (MachineCapabilities.Bloom != Capability.NotAllowed) {
			  ShowCheckboxForProperty("g", "EnableGlow");
			} else {
				// voodoo graphics cards choke, disable unavailable options on better machines
				GUILayout.Toggle(false, GetMsg("NoBloom"));
			}
			ShowCheckboxForProperty("w", "EnableWater");
			ShowCheckboxForProperty("l", "EnableLights");
			
			break;
			
		  // Audio tab
		case 1:
		  ShowCheckboxForProperty("pm", "EnableMusic");
			ShowCheckboxForProperty("ps", "EnableSFX");
			
			break;
		
		  // Other tab
		case 2:
			if (!MachineCapabilities.isWebPlayer) {
				bool inbg = Application.runInBackground;
				// Writes the setting straight from the toggle and broadcasts OnClick only if it
				// changed.
				Application.runInBackground = GUILayout.Toggle(Application.runInBackground, GetMsg("RunInBackground"));
				if (inbg != Application.runInBackground) {
    			BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnClick"), SendMessageOptions.DontRequireReceiver);
				}
			}
			ShowCheckboxForProperty("st", "ShowTutorial");
			ShowCheckboxForProperty("fps", "FPS", false);
			
      if (!MachineCapabilities.isWebPlayer) {
        if (DistributionPolicy.checkForUpdates)
        	ShowCheckboxForProperty("cu", "CheckForUpdates");
        if (DistributionPolicy.submitBalanceData)
        	ShowCheckboxForProperty("be", "BalanceEngine");
      }

			// Shown when the dz preference is on or skipZoom is off.
			if (GameConfig.instance.GetPref("dz", false) || !DistributionPolicy.skipZoom)
				ShowCheckboxForProperty("hm", "HideMenu", false);
				
			// With skipZoom set, this checkbox appears only while "i" is held with Shift and Alt.
			if (DistributionPolicy.skipZoom && Input.GetButton("i") && Event.current.shift && Event.current.alt) {
			  ShowCheckboxForProperty("dz", "DebugZoom", false);
			}
			
      if (DistributionPolicy.allowPork) {
  			// Stays visible once the preference is on, so it can be switched back off without the
  			// key combination.
  			if (GameConfig.instance.GetPref("pork", false) || 
  			    Input.GetButton("p") && Event.current.shift) {
  				ShowCheckboxForProperty("pork", "OrcishSwine", false);
        }
      }

      if (DistributionPolicy.allowSanta) {
  			// Follows the same rule as above: visible once set, otherwise only while "c" is held
  			// with Shift.
  			if (GameConfig.instance.GetPref("santa", false) || 
  			    Input.GetButton("c") && Event.current.shift) {
  				ShowCheckboxForProperty("santa", "SantaOrcs", false);
        }
      }
			break;
		}

		// fix the problem with layout-more dialogs that don't fit the screen anymore
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(GetMsg("Done")) || InputHelper.GetCancelDown(false)) {
			BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnClick"), SendMessageOptions.DontRequireReceiver);
			gameGui.gameObject.SetActiveRecursively(true);
			// The maximum resolution has no windowed choice, so full screen is forced here.
			if (ResolutionsAreEquivalent(selectedResolution, MachineCapabilities.MaxResolution)) { // always max with no choice
        wantFullScreen = true;
			}
			// The display is only reset when the size, rate or full-screen state differs, and
			// afterwards the capability data is re-assessed.
			if (!ResolutionsAreEqual(MachineCapabilities.CurrentResolution, selectedResolution) || Screen.fullScreen != wantFullScreen) {
			  Screen.SetResolution(selectedResolution.width, selectedResolution.height, wantFullScreen, selectedResolution.refreshRate);
			  MachineCapabilities.AssessResolutions();
			}
		}

		GUILayout.EndArea();
	}

	
	// Helper method to toggle specific PlayerPrefs.
	private void ShowCheckboxForProperty(string key, string p, bool def) {
		// Reads the stored flag with its default, and writes it back and broadcasts OnClick only
		// when the toggle changes it.
		bool oldVal = GameConfig.instance.GetPref(key, def);
		bool newVal = GUILayout.Toggle(oldVal, GetMsg(p));

		if (oldVal != newVal) {
			GameConfig.instance.SetPref(key, newVal);
			BroadcastMessage("OnGameEvent", new GameEvent(gameObject,"OnClick"), SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// Checkboxes default to on unless a default is given.
	/// </summary>
	private void ShowCheckboxForProperty(string key, string p) {
		ShowCheckboxForProperty(key, p, true);
	}
}
