/*
 * Drives the game's opening scenes through console commands as a player would, checking what the
 * last frame drew and waiting a bounded number of frames for each screen to appear. Each test gets
 * its own TestGame, and Dispose resets it afterwards. The Play helper takes a test from boot into
 * a round that is ready to start. Music and Creeps read live scene objects to check effects that
 * no drawn control shows.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens of the start's scenes, driven through the console as a player would.
/// </summary>
public class ScreenTests : IDisposable {
	/// <summary>
	/// xUnit builds a new instance of the class for each test, so every test starts with a reset
	/// engine and its own preferences file.
	/// </summary>
	readonly TestGame game = new TestGame();

	public void Dispose() { game.Dispose(); }

	/// <summary>From the main menu into the game scene on that sub-mode, past the tutorial slide.</summary>
	void Play(string subMode) {
		game.Boot();
		game.Do("click " + subMode);
		game.Until(delegate { return game.Shows("button", "Done"); }, 10);
		game.Do("click Done");
		// The round is set up but not running yet, so callers press space to start it.
		game.Until(delegate { return game.Shows("button", "Start Game [space]"); }, 10);
	}

	static AudioSource Music() {
		// First throws if no audio source has a clip with this name, which fails the test at that
		// point.
		return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().First(a => a.clip.name == "menu music");
	}

	static Vector3[] Creeps() {
		// Only the units tagged "Units" are read, and only their positions, so Assert.Equal can
		// compare two snapshots element by element to detect movement.
		return UnityEngine.Object.FindObjectsOfType(typeof(RTSUnit)).Cast<RTSUnit>().Where(u => u.tag == "Units").Select(u => u.transform.position).ToArray();
	}

	[Fact]
	public void BootReachesTheMainMenuThroughSplashAndSetup() {
		// The scene is loaded directly instead of through Boot, because Boot would run past the
		// splash before the test could see it.
		Application.LoadLevel(0);
		game.Do("frames 2");
		Assert.True(game.Shows("image", "splash"));
		Assert.False(game.Shows("box", "Menu"));
		game.Until(delegate { return game.Shows("box", "Welcome"); }, 120);
		Assert.False(game.Shows("image", "splash"));
		game.Do("click Continue [esc]");
		// The second argument attaches the console's "show" dump as the failure message.
		Assert.True(game.Shows("box", "Menu") && game.Shows("box", "New Game"), game.Do("show"));
		Assert.False(game.Shows("box", "Welcome"));
	}

	[Fact]
	public void ChoosingASubModeLoadsTheGameSceneWithItsGridAndSetsTheGameCode() {
		Play("Canyon (hard)");
		Assert.Equal("Canyon", GameConfig.instance.chosenGrid);
		// This sub-mode gives "0/1", while Meadow (easy) gives "0/0", which is the high-score
		// table key.
		Assert.Equal("0/1", GameConfig.instance.gameCode);
		Assert.Equal("Defend the Keep / Canyon (hard)", GameConfig.instance.gameName);
		Assert.Equal(14, GridManager.grid.GetXSize());
		Assert.Equal(10, Player.instance.InitialLives);
	}

	[Fact]
	public void OptionsChangeAPreferenceThatPersistsAndTakesEffect() {
		game.Boot();
		Assert.True(Music().isPlaying);
		game.Do("click Options");
		game.Do("click Audio");
		game.Do("click Enable Music");
		// Shows only proves the toggle is drawn, so the record is also read from the last frame to
		// check that it is off.
		Assert.True(game.Shows("toggle", "Enable Music") && !PlayerConsole.LastFrame.First(r => r.text == "Enable Music").on);
		Assert.False(Music().isPlaying);
		game.Do("click Done");
		Assert.True(game.Shows("box", "Menu"));

		game.Restart();
		// The preference is read with a default of true, so false here means the choice was
		// written to the file and read back.
		Assert.False(GameConfig.instance.GetPref("pm", true));
		Assert.False(Music().isPlaying);
	}

	[Fact]
	public void HighScoresCreditsAndNewsOpenAndReturn() {
		Application.LoadLevel(0);
		GameConfig.instance.SetPref("MOTD", "The east road is open.");
		// MOTDSeen is set to "1" before boot so the news stays hidden until News is clicked, which
		// the assertions after the loop rely on.
		GameConfig.instance.SetPref("MOTDSeen", "1");
		game.Boot();
		// Each pair holds the menu button to click and the button that leaves that screen.
		foreach (string[] screen in new string[][] { new string[] { "High Scores", "Cancel [esc]" }, new string[] { "Credits", "Cancel [esc]" } }) {
			game.Do("click " + screen[0]);
			Assert.True(game.Shows("box", screen[0]), game.Do("show"));
			Assert.False(game.Shows("box", "New Game"));
			game.Do("click " + screen[1]);
			Assert.True(game.Shows("box", "New Game") && !game.Shows("box", screen[0]), game.Do("show"));
		}
		Assert.False(game.Shows("label", "The east road is open."));
		game.Do("click News");
		Assert.True(game.Shows("label", "The east road is open."));
		game.Do("click Close");
		Assert.False(game.Shows("label", "The east road is open."));
		Assert.True(game.Shows("box", "New Game"));
	}

	[Fact]
	public void PauseStopsTheCreeps() {
		Play("Meadow (easy)");
		game.Do("key space");
		// Sixty frames of play let creeps spawn, so the later snapshot is not empty.
		game.Do("frames 60");
		game.Do("key p");
		Assert.True(game.Shows("button", "Un[p]ause"));
		Vector3[] before = Creeps();
		Assert.NotEmpty(before);
		game.Do("frames 30");
		// Equal snapshots mean no creep moved during 30 paused frames.
		Assert.Equal(before, Creeps());
		game.Do("key p");
		Assert.True(PauseState.PauseTime() >= 1f);
		game.Do("frames 30");
		Assert.NotEqual(before, Creeps());
	}

	[Fact]
	public void EndGameShowsGameOverTryAgainReloadsAndBackReturnsToTheMenu() {
		Play("Meadow (easy)");
		game.Do("key space");
		game.Do("key m");
		game.Do("click End Game");
		Assert.True(game.Shows("box", "Game Over") && game.Shows("label", "You lose!"), game.Do("show"));
		GridManager before = GridManager.instance;
		game.Do("click Try Again");
		game.Until(delegate { return game.Shows("button", "Done"); }, 10);
		// Unity's == treats a destroyed object as null, so this shows the old grid was destroyed
		// and a new one was loaded.
		Assert.True(before == null && GridManager.instance != null);
		game.Do("click Done");
		game.Do("key space");
		game.Do("key m");
		game.Do("click End Game");
		game.Do("click Back to main menu");
		game.Until(delegate { return game.Shows("box", "New Game"); }, 300);
	}

	[Fact]
	public void TheTutorialRunsToItsEnd() {
		game.Boot();
		game.Do("click Meadow (easy)");
		game.Until(delegate { return game.Shows("box", "How to Play"); }, 10);
		Assert.True(PauseState.IsMetaPaused());
		game.Do("click Don't ask again");
		game.Do("click Done");
		Assert.True(game.Shows("button", "Start Game [space]"));
		Assert.False(PauseState.IsMetaPaused());
		// Clicking "Don't ask again" stores "st" as false, and it is read here with a default of
		// true.
		Assert.False(GameConfig.instance.GetPref("st", true));
	}

	[Fact]
	public void TheCheatCodeAddsGoldAndBarsTheHighScore() {
		Play("Meadow (easy)");
		int gold = Player.instance.GoldLeft;
		// Each letter is sent as its own key press: g, o, l, d.
		foreach (char c in "gold") game.Do("key " + c);
		Assert.Equal(gold + 10000, Player.instance.GoldLeft);
		// Without the cheat this score would enter the table. The final assertion shows the "0/0"
		// table is still all zeros.
		Player.instance.AddKill(5000, 0);
		game.Do("key space");
		game.Do("key m");
		game.Do("click End Game");
		Assert.True(game.Shows("button", "Cheater. :p"), game.Do("show"));
		Assert.Equal(0, HighScoreHelper.GetHighScores("0/0").Max());
	}
}
