using UnityEngine;

/// <summary>
/// The human side, on the object tagged "Player": gold, lives, mana that regenerates, score, and
/// the course of the game from the first wave to GameOver. Its AttributeManager uses the Player
/// set (Mana, ManaRegenRate, InitialLives, InitialGold). Mana regenerates only while not paused.
/// </summary>
public class Player : AttributedBehaviour, Caster {
	// The game over screen; it starts inactive, so it can't be looked up.
	public GameOverGUI		gameOverGui;

	private static Player	s_Instance;

	private int				goldLeft;
	private bool			hasSpentGold;
	private int				livesLeft;
	private float			currentMana;

	private int				score;
	private int				bonus;
	private int				kills;

	private bool			inGame;
	private float			startTime;
	private Spawner			currentWave;
	private int				totalWaves;
	private bool			cheated;
	private bool			isGameOver;

	private PauseCallback	pc = null;
	private string			localName = "";
	private bool			isStarted = false;

	public static Player instance {
		get {
			if (s_Instance == null) {
				s_Instance = (Player) FindObjectOfType(typeof(Player));
			}
			return s_Instance;
		}
	}

	protected PauseCallback GetPauseCallback() {
		if (pc == null) {
			pc = new PauseCallback(
				delegate(bool userPauseState, bool metaPauseState) {
					if (this == null || this.gameObject == null) {
						if (Application.isEditor) {
							Debug.Log("Player(" + localName + ").PauseCallback:  This REALLY should NOT have happened!");
						}
						PauseState.RemovePauseCallback(pc);
						return;
					}
					if (userPauseState == true || metaPauseState == true) {
						enabled = false;
					}
					else {
						enabled = true;
					}
				}
			);
		}
		localName = name;
		return pc;
	}

	public void Start() {
		if (! isStarted) {
			isStarted = true;
			// Starts with the gold and lives of the Player set, and full mana.
			goldLeft = attributes.Value(Attr.InitialGold);
			livesLeft = InitialLives;
			currentMana = MaxMana;
			PauseState.AddPauseCallback(GetPauseCallback());
		}
	}

	public virtual void OnDestroy() {
		PauseState.RemovePauseCallback(GetPauseCallback());
	}

	void Update() {
		// Regenerates ManaRegenRate mana per second up to the maximum.
		if (currentMana < MaxMana) {
			currentMana += attributes.ValueAsFloat(Attr.ManaRegenRate) * Time.deltaTime;
			if (currentMana > MaxMana) {
				currentMana = MaxMana;
			}
		}
	}

	#region Gold
	public int GoldLeft {
		get { return goldLeft; }
	}

	/// <summary>
	/// True once any gold has been spent; GameOverGUI counts the gold left only then.
	/// </summary>
	public bool HasSpentGold {
		get { return hasSpentGold; }
	}

	public void AddGold(int gold) {
		goldLeft += gold;
	}

	/// <summary>
	/// The callers check GoldLeft first.
	/// </summary>
	public void SpendGold(int gold) {
		goldLeft -= gold;
		hasSpentGold = true;
	}
	#endregion

	#region Lives
	public int InitialLives {
		get { return attributes.Value(Attr.InitialLives); }
	}

	public int LivesLeft {
		get { return livesLeft; }
	}

	/// <summary>
	/// Losing the last life loses the game. With no initial lives the mode has none to lose.
	/// </summary>
	public void DeductLife() {
		if (livesLeft > 0) {
			livesLeft--;
			if (livesLeft == 0) {
				GameOver(false);
			}
		}
	}
	#endregion

	#region Mana
	public int ManaLeft {
		get { return (int)currentMana; }
	}

	public int MaxMana {
		get { return attributes.Value(Attr.Mana); }
	}

	/// <summary>
	/// Mana never goes below zero after a spend.
	/// </summary>
	public void SpendMana(int mana) {
		currentMana -= mana;
		if (currentMana < 0) {
			currentMana = 0;
		}
	}
	#endregion

	#region Score
	public int Score {
		get { return score; }
	}

	/// <summary>
	/// Early wave bonus, kept apart from the score.
	/// </summary>
	public int Bonus {
		get { return bonus; }
	}

	public int Kills {
		get { return kills; }
	}

	public void AddKill(int points, int gold) {
		score += points;
		goldLeft += gold;
		kills++;
	}

	public void AddWaveBonus(int waveBonus) {
		bonus += waveBonus;
	}
	#endregion

	#region Course of the game
	public bool InGame {
		get { return inGame; }
	}

	public float StartTime {
		get { return startTime; }
	}

	/// <summary>
	/// Before the game starts, the first wave (set by the MetaSpawner), so that "Start Game" can
	/// call NextRound on it; then the wave launched last.
	/// </summary>
	public Spawner CurrentWave {
		get { return currentWave; }
		set { currentWave = value; }
	}

	/// <summary>
	/// The number of waves in the chain, or -1 if it loops forever (set by the MetaSpawner).
	/// </summary>
	public int TotalWaves {
		get { return totalWaves; }
		set { totalWaves = value; }
	}

	public bool Cheated {
		get { return cheated; }
		set { cheated = value; }
	}

	public void StartGame() {
		inGame = true;
		startTime = Time.time;
	}

	/// <summary>
	/// Hands over to the game over screen once; a later defeat or victory is ignored.
	/// </summary>
	public void GameOver(bool isPlayerVictory) {
		if (! isGameOver) {
			isGameOver = true;
			gameOverGui.GameOver(isPlayerVictory);
		}
	}
	#endregion
}
