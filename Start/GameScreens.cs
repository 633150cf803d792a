/*
 * Builds every screen of the game scene as a GUIComponentManager holding its panels, then wires
 * the panels to one another so menus can open each other. Build must run after
 * GameTemplates.Build, because the building and spell menus take its templates, and its Hud and
 * GameOver fields are read by GameScene only once Build returns. Six screens are made mutually
 * exclusive, click sounds are attached per screen, and every screen except the reminder and the
 * tutorial slides screen ends inactive.
 */
using UnityEngine;

/// <summary>
/// The game scene's screens. The reminder is up first and (licensed) hands over at once to the
/// game menu with the HUD panels, which offers the tutorial; the menu, options, game over,
/// reminder and tutorial slide screens replace one another.
/// </summary>
public static class GameScreens {
	/// <summary>
	/// Null until Build runs; GameScene then gives it to the camera as the menu to hide.
	/// </summary>
	public static GUIComponentManager Hud;
	public static GameOverGUI GameOver;

	public static void Build() {
		GUISkin skin = Kit.Skin("Game Skin");

		// Registered before the reminder hands over, so the tutorial can switch them off (see TutorialInquiryGUI.OnEnable).
		GUIComponentManager slides = Kit.Screen("Tutorial Slides", skin, null);
		// The slides exist before the HUD, so their highlights cannot point at it yet; the loop
		// after the HUD panels fills that in.
		ExpositionGUI[] exposition = new ExpositionGUI[] { Slide(slides, 1, "BuildingGUI"), Slide(slides, 2, "SpellbookGUI") };

		Hud = Kit.Screen("Game Menu", skin, null);
		GameMenuGUI game = Kit.Panel<GameMenuGUI>(Hud, VerticalAlignment.Top, HorizontalAlignment.Right, 200, 170);
		Kit.Panel<StatusGUI>(Hud, VerticalAlignment.Top, HorizontalAlignment.Left, 120, 90);
		Kit.Panel<WavesGUI>(Hud, VerticalAlignment.Top, HorizontalAlignment.Center, 344, 70).infinitySymbol = Kit.Blank("infinity");
		BuildingGUI building = Kit.Panel<BuildingGUI>(Hud, VerticalAlignment.Center, HorizontalAlignment.Left, 260, 440);
		SpellbookGUI spells = Kit.Panel<SpellbookGUI>(Hud, VerticalAlignment.Bottom, HorizontalAlignment.Right, 300, 110);
		Kit.Panel<UpgradeTipGUI>(Hud, VerticalAlignment.Bottom, HorizontalAlignment.Center, 320, 160);
		Kit.Panel<FPSGUI>(Hud, VerticalAlignment.Bottom, HorizontalAlignment.Left, 70, 20);
		foreach (ExpositionGUI e in exposition) {
			e.highlights[0].guiSet = Hud.gameObject;
		}
		building.spellGUI = spells;
		building.placementCursorTemplate = GameTemplates.PlacementCursor;
		// Each display name doubles as the icon set name, so it must match an entry of
		// GameScene.IconSets, from which BootScene builds the icon sets; q, w, e and r are the
		// shortcut axes.
		building.buildingMenuItems = new BuildingMenuItem[] {
			Building(GameTemplates.ArrowTower, "ArrowTower", "q"),
			Building(GameTemplates.LightningTower, "LightningTower", "w"),
			Building(GameTemplates.Cannon, "Cannon", "e"),
			Building(GameTemplates.Wall, "Wall", "r"),
		};
		spells.buildingGui = building;
		// Fog takes no cursor, unlike the other four spells; each spell's icon set comes from its
		// message key, which GameTemplates sets to names such as "Fog" that are listed in
		// GameScene.IconSets.
		spells.spellMenuItems = new SpellMenuItem[] {
			Spell(GameTemplates.Fog, null, "f"),
			Spell(GameTemplates.Bait, GameTemplates.SpellCursor, "b"),
			Spell(GameTemplates.Irradiate, GameTemplates.SpellCursor, "i"),
			Spell(GameTemplates.Teleport, GameTemplates.SpellCursor, "t"),
			Spell(GameTemplates.Weaken, GameTemplates.MultitargetCursor, "k"),
		};

		GUIComponentManager menu = Kit.Screen("Menu", skin, null);
		MenuMenuGUI menuGui = Kit.Panel<MenuMenuGUI>(menu, VerticalAlignment.Center, HorizontalAlignment.Center, 260, 220);
		GUIComponentManager options = Kit.Screen("Options", skin, null);
		OptionsGUI optionsGui = Kit.Panel<OptionsGUI>(options, VerticalAlignment.Center, HorizontalAlignment.Center, 560, 460);
		GUIComponentManager over = Kit.Screen("Game Over", skin, null);
		GameOver = Kit.Panel<GameOverGUI>(over, VerticalAlignment.Center, HorizontalAlignment.Center, 420, 700);
		GUIComponentManager reminder = Kit.Screen("Reminder", skin, null);
		ReminderGUI reminderGui = Kit.Panel<ReminderGUI>(reminder, VerticalAlignment.Center, HorizontalAlignment.Center, 380, 220);
		GUIComponentManager slide = Kit.Screen("Tutorial Slide", skin, null);
		TutorialSlide slideGui = Kit.Panel<TutorialSlide>(slide, VerticalAlignment.Center, HorizontalAlignment.Center, 540, 440);
		GUIComponentManager tutorial = Kit.Screen("Tutorial", skin, null);
		TutorialInquiryGUI inquiry = Kit.Panel<TutorialInquiryGUI>(tutorial, VerticalAlignment.Center, HorizontalAlignment.Center, 380, 200);
		GUIComponentManager debug = Kit.Screen("Debug Tools", skin, null);
		Kit.Panel<DebugEnableRTSUnits>(debug, VerticalAlignment.Bottom, HorizontalAlignment.Left, 200, 130);

		game.menuGui = menuGui;
		game.tutorialGui = inquiry;
		menuGui.gameGui = game;
		menuGui.gameOverGui = GameOver;
		menuGui.optionsGui = optionsGui;
		optionsGui.gameGui = game;
		reminderGui.gameGui = game;
		slideGui.slideImage = Kit.Blank("tutorial slide");
		slideGui.postSlideGUI = Hud;
		inquiry.tutorialSlide = slide;
		inquiry.slides = exposition;
		// Each of these six screens gets the other five as its exclusions; the slides, tutorial
		// and debug screens are left out and so hide nothing.
		Kit.Exclusive(Hud, menu, options, over, reminder, slide);

		Kit.EventSounds(Kit.ModalDialog(skin).gameObject, GameScene.Sounds, "OnClick");
		Kit.Add<Letterbox>(Kit.Make("Letterbox")).skin = skin;

		// Game Over is left out here because it gets its own handler below that adds the win and
		// lose sounds; the debug screen gets no sounds at all.
		foreach (GUIComponentManager s in new GUIComponentManager[] { slides, Hud, menu, options, reminder, slide, tutorial }) {
			Kit.EventSounds(s.gameObject, GameScene.Sounds, "OnClick");
		}
		Kit.EventSounds(over.gameObject, GameScene.Sounds, "OnClick", "OnWin", "OnLose");

		// The reminder is the first screen (it alone opens the game menu); the rest wait to be opened.
		foreach (GUIComponentManager s in new GUIComponentManager[] { Hud, menu, options, over, slide, tutorial, debug }) {
			s.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>A tutorial slide flashing one HUD panel while it shows.</summary>
	static ExpositionGUI Slide(GUIComponentManager slides, int n, string highlighted) {
		// The slide and its highlight are both added to the one slides screen; the zero size
		// leaves the highlight to be sized by the panel class it highlights.
		ExpositionGUI e = Kit.Panel<ExpositionGUI>(slides, VerticalAlignment.Bottom, HorizontalAlignment.Center, 380, 160);
		// Slide 1 looks up "ExpositionGUI1" first and then falls back to the shared
		// "ExpositionGUI" messages.
		e.messageSearchPath = new string[] { "ExpositionGUI" + n, "ExpositionGUI" };
		GUIRegionHighlight h = Kit.Panel<GUIRegionHighlight>(slides, VerticalAlignment.Top, HorizontalAlignment.Left, 0, 0);
		h.consumeClicks = false;
		h.classOfObjectToHighlight = highlighted;
		e.highlights = new GUIRegionHighlight[] { h };
		return e;
	}

	static BuildingMenuItem Building(GameObject template, string icons, string shortcut) {
		// Kit.New leaves unset strings empty and arrays empty, as the Unity serializer would,
		// rather than null.
		BuildingMenuItem b = Kit.New<BuildingMenuItem>();
		b.building = template.GetComponent<RTSBuilding>();
		b.isAvailable = true;
		b.displayName = icons;
		b.shortcutAxis = shortcut;
		b.namedIconSet = icons;
		return b;
	}

	static SpellMenuItem Spell(Spell spell, SpellCursor cursor, string shortcut) {
		SpellMenuItem s = Kit.New<SpellMenuItem>();
		s.spell = spell;
		s.cursor = cursor;
		s.namedIconSet = spell.messageKey;
		s.isAvailable = true;
		s.displayTooltip = spell.messageKey;
		s.shortcutAxis = shortcut;
		return s;
	}
}
