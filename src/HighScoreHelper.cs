/// <summary>
/// Top-ten score tables, one per game code (e.g. "1/2" for mode 1, sub-mode 2), kept across runs
/// in GameConfig's preferences under "hs" plus the code, as ten comma-separated numbers.
/// </summary>
public static class HighScoreHelper {
	/// <summary>
	/// The table's ten scores, highest first, with zeros where no score was stored.
	/// </summary>
	public static int[] GetHighScores(string table) {
		int[] board = new int[10];
		string data = GameConfig.instance.GetPrefAsString("hs" + table, "");
		if (data != "") {
			string[] scores = data.Split(',');
			for (int i = 0; i < scores.Length && i < 10; i++) {
				board[i] = InputHelper.ParseInt(scores[i]);
			}
		}
		return board;
	}

	/// <summary>
	/// Stores the board as given; callers pass it highest first.
	/// </summary>
	public static void SetHighScores(string table, int[] board) {
		string data = "";
		for (int i = 0; i < board.Length && i < 10; i++) {
			data += (i > 0 ? "," : "") + board[i];
		}
		GameConfig.instance.SetPref("hs" + table, data);
	}
}
