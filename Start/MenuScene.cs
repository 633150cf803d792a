/*
 * Builds the menu scene in code: a camera, the version check, pause and quit objects, music and
 * sounds, six GUI screens, and a splash screen that is given the setup screen as its next object.
 * The main screen's MiscMenuGUI is the hub: the high score, options, credits and register panels
 * each point back to it through gameGui, and it holds a reference to each of them and to the
 * message panel. All six screens are handed together to Kit.Exclusive, given the click sound and
 * deactivated. The attract decoration is built last, outside every screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// "Main Menu" (and "Pork Menu", the same scene): the splash screen hands over to the setup
/// notice, then to the main menu, whose side menu opens the high scores, options, credits and
/// register screens. Behind them run the version check, sounds and the attract decoration.
/// </summary>
public static class MenuScene {
	/// <summary>The menu's one sound: each screen plays the click.</summary>
	static readonly Dictionary<string, string> Sounds = new Dictionary<string, string> { { "OnClick", "click" } };

	public static void Build() {
		Kit.PropertiesAndMessages();

		GameObject camera = Kit.Make("Main Camera");
		camera.tag = "MainCamera";
		Kit.Add<Camera>(camera);
		camera.transform.position = new Vector3(0, 10, -40);

		VersionCheck versionCheck = Kit.Add<VersionCheck>(Kit.Make("VersionCheck"));
		// Turned on here; the post-roll scene adds a VersionCheck without setting this.
		versionCheck.doCheck = true;
		Kit.Add<PauseState>(Kit.Make("PauseState"));
		Kit.Add<QuitManager>(Kit.Make("QuitManager"));
		Kit.Sounds("menu music", Sounds);

		GUISkin skin = Kit.Skin("Menu Skin");
		GUIComponentManager setup = Kit.Screen("Setup", skin, null);
		SetupGUI setupGui = Kit.Panel<SetupGUI>(setup, VerticalAlignment.Center, HorizontalAlignment.Center, 500, 300);
		setupGui.warningIcon = Kit.Blank("warning icon");

		GUIComponentManager main = Kit.Screen("Main Menu", skin, null);
		TitleGUI title = Kit.Panel<TitleGUI>(main, VerticalAlignment.Top, HorizontalAlignment.Center, 500, 150);
		title.imageToShow = Kit.Blank("title");
		MiscMenuGUI misc = Kit.Panel<MiscMenuGUI>(main, VerticalAlignment.Center, HorizontalAlignment.Right, 250, 300);
		NewGameGUI newGame = Kit.Panel<NewGameGUI>(main, VerticalAlignment.Center, HorizontalAlignment.Left, 400, 420);
		newGame.skin = skin;
		// The menu offers a single game mode, built by GameMode below.
		newGame.gameModes = new GameModeDefinition[] { GameMode() };
		MotdGUI motd = Kit.Panel<MotdGUI>(main, VerticalAlignment.Bottom, HorizontalAlignment.Center, 400, 160);
		misc.motdGui = motd;
		// The setup notice's gameGui is the main menu's side panel, not a screen of its own.
		setupGui.gameGui = misc;

		GUIComponentManager scores = Kit.Screen("High Scores", skin, null);
		HighScoreGUI scoreGui = Kit.Panel<HighScoreGUI>(scores, VerticalAlignment.Center, HorizontalAlignment.Center, 500, 500);
		scoreGui.gameGui = misc;
		misc.scoreGui = scoreGui;

		GUIComponentManager options = Kit.Screen("Options", skin, null);
		OptionsGUI optionsGui = Kit.Panel<OptionsGUI>(options, VerticalAlignment.Center, HorizontalAlignment.Center, 500, 450);
		optionsGui.gameGui = misc;
		misc.optionsGui = optionsGui;

		GUIComponentManager credits = Kit.Screen("Credits", skin, null);
		CreditsGUI creditsGui = Kit.Panel<CreditsGUI>(credits, VerticalAlignment.Center, HorizontalAlignment.Center, 600, 500);
		creditsGui.gameGui = misc;
		misc.creditsGui = creditsGui;

		GUIComponentManager register = Kit.Screen("Register", skin, null);
		RegisterGUI registerGui = Kit.Panel<RegisterGUI>(register, VerticalAlignment.Center, HorizontalAlignment.Center, 450, 300);
		registerGui.warningIcon = Kit.Blank("warning icon");
		registerGui.gameGui = misc;
		misc.registerGui = registerGui;

		// Every screen must be in this array, or it misses both the Exclusive grouping and the
		// click sound and stays active.
		GUIComponentManager[] screens = new GUIComponentManager[] { setup, main, scores, options, credits, register };
		Kit.Exclusive(screens);
		foreach (GUIComponentManager screen in screens) {
			Kit.EventSounds(screen.gameObject, Sounds, "OnClick");
			// Deactivated only after its sound hookup has been added to it.
			screen.gameObject.SetActiveRecursively(false);
		}

		// The modal dialog is outside the exclusive set but plays the same click.
		Kit.EventSounds(Kit.ModalDialog(skin).gameObject, Sounds, "OnClick");

		SplashScreen splash = Kit.Add<SplashScreen>(Kit.Make("Splash"));
		splash.splashImage = Kit.Blank("splash");
		splash.nextObject = setup.gameObject;

		Attract();
	}

	static GameModeDefinition GameMode() {
		GameModeDefinition mode = Kit.New<GameModeDefinition>();
		mode.name = "Defend the Keep";
		mode.description = "Hold back the waves before they reach the keep.";
		mode.sceneName = Scenes.GameScene;
		// Two tabs, one for each sub-mode below.
		mode.highScoreTabs = 2;
		mode.subModes = new GameSubModeDefinition[] {
			SubMode("Meadow", "Meadow (easy)", "Open fields and one long road.", "Easy", 0),
			SubMode("Canyon", "Canyon (hard)", "A narrow pass with little room to build.", "Hard", 1)
		};
		return mode;
	}

	static GameSubModeDefinition SubMode(string name, string label, string description, string properties, int order) {
		GameSubModeDefinition sub = Kit.New<GameSubModeDefinition>();
		sub.name = name;
		sub.label = label;
		sub.description = description;
		// The grid shares the sub-mode's name, so "Meadow" uses the grid named "Meadow".
		sub.grid = name;
		sub.properties = properties;
		sub.messages = "Game";
		// Only the sub-mode with order 0 is allowed in the demo: Meadow yes, Canyon no.
		sub.allowInDemo = order == 0;
		// The order number doubles as the display order, so Meadow (0) is listed before Canyon
		// (1).
		sub.displayOrder = order;
		return sub;
	}

	/// <summary>Runners launched across the back of the menu, a row of banners and a turning globe.</summary>
	static void Attract() {
		GameObject launcher = Kit.Make("Attract");
		launcher.transform.position = new Vector3(0, -5, 60);
		StaggeredLauncher staggered = Kit.Add<StaggeredLauncher>(launcher);
		GameObject runner = Kit.Make("Runner");
		// The runner template starts at the launcher's position and heads 80 units along z, from
		// 60 to -20, toward the camera at z -40.
		runner.transform.position = new Vector3(0, -5, 60);
		SimpleMovementController move = Kit.Add<SimpleMovementController>(runner);
		move.target = new Vector3(0, -5, -20);
		move.speed = 6;
		// Turned to face its target before it is handed to the launcher as a template.
		runner.transform.LookAt(move.target);
		staggered.rusherTemplate = runner;
		staggered.orcCount = 8;
		staggered.staggerCount = 15;
		staggered.range = new Vector2(-30, 30);

		GameObject banner = Kit.Make("Banner", launcher.transform);
		// The banner object, and with it its child flag, starts inactive.
		banner.active = false;
		Replicate replicate = Kit.Add<Replicate>(banner);
		GameObject flag = Kit.Make("Banner Flag", banner.transform);
		replicate.template = flag;
		replicate.copies = 6;
		replicate.xCount = 3;
		replicate.xIncr = 8;
		replicate.yIncr = 8;

		GameObject globe = Kit.Make("Globe");
		globe.transform.position = new Vector3(0, 20, 80);
		Rotator rotator = Kit.Add<Rotator>(globe);
		// Turns about the vertical axis only, at a rate of 20 on y.
		rotator.rate = new Vector3(0, 20, 0);
	}
}
