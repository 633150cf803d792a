/*
 * Exercises the support classes through the game code that uses them: preferences written through
 * GameConfig and read back after a restart, a high score placed by Player and drawn in the table,
 * main-menu panel layout, a BZip2 round trip, and weighted draws from RandomLottery. Tests that
 * boot the game each use a fresh TestGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The support classes, through the callers the program joins them to.</summary>
public class SupportTests : IDisposable {
	readonly TestGame game = new TestGame();

	public void Dispose() { game.Dispose(); }

	[Fact]
	public void PreferenceSetThroughGameConfigIsReadBackAfterRestart() {
		game.Boot();
		GameConfig before = GameConfig.instance;
		// The value is 400 copies of 9 characters, 3600 in all, and mixes separator-like
		// characters, a newline and a non-ASCII letter.
		string longValue = string.Concat(Enumerable.Repeat("ab,c:d=é\n", 400)); // > one 2048-char chunk once encoded
		before.SetPref("long", longValue);

		game.Restart();

		GameConfig after = GameConfig.instance;
		// A different instance proves the value came back through the file rather than from
		// memory.
		Assert.NotSame(before, after);
		Assert.Equal(longValue, after.GetPrefAsString("long", "missing"));
	}

	[Fact]
	public void NewHighScoreIsPlacedInOrderInItsTableAndSurvivesRestart() {
		game.Boot();
		// 2000 belongs between 3000 and 1000, and the table is padded with zeros to ten entries.
		HighScoreHelper.SetHighScores("0/0", new int[] { 5000, 3000, 1000 });
		game.Do("click Meadow (easy)");
		// The tutorial is never dismissed, so the round is started directly through Player.
		game.Until(delegate { return Player.instance != null; }, 300);
		Assert.Equal("0/0", GameConfig.instance.gameCode);
		Player.instance.StartGame();
		Player.instance.AddKill(2000, 0);
		Player.instance.GameOver(false);
		game.Until(delegate { return game.Shows("label", "CONGRATULATIONS"); }, 30);
		int[] expected = { 5000, 3000, 2000, 1000, 0, 0, 0, 0, 0, 0 };
		Assert.Equal(expected, HighScoreHelper.GetHighScores("0/0"));
		Assert.Equal(expected.Select(n => n.ToString()), ScoreColumn());
		// Single also proves that exactly one row, the new score, is drawn with the selected
		// style.
		Assert.Equal("2000", PlayerConsole.LastFrame.Single(r => r.style == "highscorerightselected").text);

		game.Restart();
		game.Do("click High Scores");
		Assert.Equal(expected.Select(n => n.ToString()), ScoreColumn());
	}

	/// <summary>The scores of the high-score table drawn in the last frame, top to bottom.</summary>
	static IEnumerable<string> ScoreColumn() {
		// The prefix matches both the plain and the selected score styles.
		return PlayerConsole.LastFrame.Where(r => r.kind == "label" && r.style.StartsWith("highscoreright")).Select(r => r.text).ToList();
	}

	[Fact]
	public void MainMenuPanelsGetDistinctNonOverlappingRectsOnScreen() {
		game.Boot();
		GUIComponentManager main = UnityEngine.Object.FindObjectsOfType(typeof(GUIComponentManager)).Cast<GUIComponentManager>()
			.Single(m => m.name == "Main Menu");
		GUIBehavior[] panels = main.GetComponents(typeof(GUIBehavior)).Cast<GUIBehavior>().ToArray();
		Assert.Equal(4, panels.Length);
		Rect screen = new Rect(0, 0, Screen.width, Screen.height);
		for (int i = 0; i < panels.Length; i++) {
			Rect a = panels[i].layoutInfo.LayoutRect;
			Assert.True(a.width > 0 && a.height > 0 && a.xMin >= 0 && a.yMin >= 0 && a.xMax <= screen.width && a.yMax <= screen.height,
				panels[i].GetType().Name + " off screen: " + a);
			for (int j = i + 1; j < panels.Length; j++) {
				Rect b = panels[j].layoutInfo.LayoutRect;
				// The comparisons are strict, so panels that only share an edge do not count as
				// overlapping. For example, a.xMax 100 and b.xMin 100 gives 100 < 100, which is
				// false.
				bool overlap = a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;
				Assert.False(overlap, panels[i].GetType().Name + " " + a + " overlaps " + panels[j].GetType().Name + " " + b);
			}
		}
	}

	[Fact]
	public void BZip2CompressesAStreamAndDecompressesItBackToTheSameBytes() {
		byte[] original = new byte[20000];
		new System.Random(5).NextBytes(original);
		// The second half keeps seeded random bytes, while the first half cycles 0 to 6, so the
		// whole stays compressible.
		for (int i = 0; i < original.Length / 2; i++) original[i] = (byte) (i % 7); // a compressible half
		MemoryStream packed = new MemoryStream();
		BZip2.Compress(new MemoryStream(original), packed, 9);
		byte[] compressed = packed.ToArray();
		Assert.True(compressed.Length < original.Length);
		MemoryStream unpacked = new MemoryStream();
		BZip2.Decompress(new MemoryStream(compressed), unpacked);
		Assert.Equal(original, unpacked.ToArray());
	}

	[Fact]
	public void RandomLotteryDrawsInProportionToTicketsAndRemoveTakesOneOut() {
		// A fixed seed makes the 8000 draws repeat on every run.
		UnityEngine.Random.seed = 1234;
		RandomLottery lottery = new RandomLottery();
		// A zero-ticket entry must never be drawn, so only "one" and "three" appear as keys.
		lottery.Add("none", 0);
		lottery.Add("one", 1);
		lottery.Add("three", 3);
		Dictionary<string, int> counts = Draw(lottery, 8000);
		Assert.Equal(new[] { "one", "three" }, counts.Keys.OrderBy(k => k).ToArray());
		// The expected share is 3/4 = 0.75, and a window of ±0.03 is allowed.
		Assert.InRange(counts["three"] / 8000.0, 0.72, 0.78); // 3 of 4 tickets

		Assert.True(lottery.Remove("three", 3));
		Assert.Equal(new[] { "one" }, Draw(lottery, 200).Keys.ToArray());
	}

	static Dictionary<string, int> Draw(RandomLottery lottery, int n) {
		Dictionary<string, int> counts = new Dictionary<string, int>();
		for (int i = 0; i < n; i++) {
			// A null draw is counted under "(null)", because a dictionary key cannot be null. Such
			// a draw would then fail the key assertions.
			string s = lottery.randomDraw() ?? "(null)";
			counts[s] = counts.TryGetValue(s, out int c) ? c + 1 : 1;
		}
		return counts;
	}
}
