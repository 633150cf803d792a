using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The machine as the engine reports it: operating system, screen and video modes, and the quality
/// and graphics features it can take. The engine gives no graphics card details, so every quality
/// level and feature is allowed and no errors or warnings are raised; Errors and Warnings are the
/// lists SetupGUI shows.
/// </summary>
public static class MachineCapabilities {
	private static List<string> s_Errors = new List<string>();
	private static List<string> s_Warnings = new List<string>();
	private static List<Resolution> s_Resolutions;

	/// <summary>
	/// Assesses the machine again; called on every level load and by SetupGUI.
	/// </summary>
	public static void Init() {
		s_Errors.Clear();
		s_Warnings.Clear();
		AssessResolutions();
	}

	/// <summary>
	/// Rebuilds the list of video modes, e.g. after the resolution was changed.
	/// </summary>
	public static void AssessResolutions() {
		s_Resolutions = new List<Resolution>(Screen.resolutions);
	}

	public static OS CurrentOS {
		get {
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
				return OS.Mac;
			}
			return OS.Windows;
		}
	}

	public static bool isWebPlayer { get { return Application.isWebPlayer; } }

	public static List<Resolution> Resolutions {
		get {
			if (s_Resolutions == null) {
				AssessResolutions();
			}
			return s_Resolutions;
		}
	}

	public static Resolution CurrentResolution { get { return Screen.currentResolution; } }

	/// <summary>
	/// The largest video mode (by pixel count); the current one when the list is empty.
	/// </summary>
	public static Resolution MaxResolution {
		get {
			Resolution max = CurrentResolution;
			bool found = false;
			foreach (Resolution r in Resolutions) {
				if (!found || r.width * r.height > max.width * max.height) {
					max = r;
					found = true;
				}
			}
			return max;
		}
	}

	public static bool IsFullScreen { get { return Screen.fullScreen; } }

	// The screen size the GUI is laid out on.
	public static int EffectiveWidth { get { return Screen.width; } }
	public static int EffectiveHeight { get { return Screen.height; } }

	// Quality levels as QualityLevel numbers, Fastest 0 to Fantastic 5.
	public static int MaxQualitySetting { get { return (int) QualityLevel.Fantastic; } }
	public static int RecommendedQualitySetting { get { return (int) QualityLevel.Fantastic; } }

	public static Capability Bloom { get { return Capability.Allowed; } }
	public static Capability OptionalLights { get { return Capability.Allowed; } }

	public static List<string> Errors { get { return s_Errors; } }
	public static List<string> Warnings { get { return s_Warnings; } }

	// The screen size for the server URLs, e.g. "1024x768".
	public static string ResolutionDetails { get { return EffectiveWidth + "x" + EffectiveHeight; } }

	// The engine reports no graphics card.
	public static string CardDetails { get { return "unknown"; } }
}
