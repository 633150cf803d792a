using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's scenes through the engine stand-in as a player would: a fresh engine and
/// preferences file per test, console commands, and frames until something holds.
/// </summary>
public class TestGame : IDisposable {
	public readonly string PrefsPath;

	public TestGame() {
		Engine.Reset();
		PrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs");
		PlayerPrefs.FilePath = PrefsPath;
		Scenes.Register();
	}

	/// <summary>Loads build index 0 and runs frames until the main menu screen is up, past the
	/// setup notice a first run shows.</summary>
	public void Boot() {
		Application.LoadLevel(0);
		Until(delegate { return Shows("button", "Options") || Shows("button", "Continue [esc]"); }, 300);
		if (Shows("button", "Continue [esc]")) Do("click Continue [esc]");
		Until(delegate { return Shows("button", "Options"); }, 30);
	}

	/// <summary>Ends the player and starts it again on the same preferences file, re-read as a new
	/// process would.</summary>
	public void Restart() {
		Engine.Reset();
		PlayerPrefs.FilePath = PrefsPath;
		Scenes.Register();
		Boot();
	}

	/// <summary>Runs one console command and returns what it printed.</summary>
	public string Do(string command) {
		StringWriter output = new StringWriter();
		PlayerConsole.Execute(command, output);
		return output.ToString();
	}

	/// <summary>True if the last frame drew a control of that kind holding that text.</summary>
	public bool Shows(string kind, string text) {
		foreach (GUIControlRecord r in PlayerConsole.LastFrame) {
			if (r.kind == kind && r.text != null && r.text.Contains(text)) return true;
		}
		return false;
	}

	/// <summary>Runs frames until the condition holds; fails the test after maxFrames.</summary>
	public void Until(Func<bool> condition, int maxFrames) {
		for (int i = 0; i < maxFrames; i++) {
			if (condition()) return;
			Engine.Frame();
		}
		Assert.True(condition(), "condition not reached in " + maxFrames + " frames; last frame:\n" + Do("show"));
	}

	public void Dispose() {
		Engine.Reset();
		if (File.Exists(PrefsPath)) File.Delete(PrefsPath);
	}
}
