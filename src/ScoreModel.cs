/// <summary>
/// The point values of the score: the end-of-game bonuses GameOverGUI adds up, and the bonus
/// Spawner pays for calling the next wave early.
/// </summary>
public static class ScoreModel {
	public const int VictoryBonus = 1000;
	public const int GoldBonus = 1;			// per gold piece left over (and per gold of sell value)
	public const int LifeBonus = 1000;		// shared out by the fraction of lives left on a win
	public const int PerfectGameBonus = 2000;	// a win without losing a life

	/// <summary>
	/// Pays up to 10 points per wave number for the share of the cooldown that was still left, so
	/// calling wave 3 halfway through its cooldown gives 20. No time left pays 0, and so does a
	/// full cooldown: Spawner passes that while the wave is still releasing its units.
	/// </summary>
	public static int GetBonusValueForTimeRemaining(float remainingTime, float cooldownDelay, int waveID) {
		if (remainingTime <= 0 || remainingTime >= cooldownDelay) {
			return 0;
		}
		return (int)(10.0f * (waveID + 1) * (remainingTime / cooldownDelay));
	}
}
