/*
 * Ends a round and shows its results. GameOver is the entry point: when the player is no longer in
 * a game it goes straight to DoGameOver, which resets pause state and loads scene 0; otherwise, on
 * the first call while this object is inactive, it activates the object, fills the score fields,
 * adds playtime to a stored preference, sends balance metrics, inserts the score into a ten-entry
 * board and broadcasts a win or lose event. OnSubGUI then draws those fields each pass, with
 * buttons to share the score, replay the current scene or return to the menu.
 */
using UnityEngine;


public class GameOverGUI : GUIBehavior {
  private bool isPlayerVictory = false;
  private bool isHighScore = false;
  private float elapsedTime = 0;
  private int totalScore = 0;
  private int victoryBonus = 0;
  private int baseScore = 0;
  private int earlyWaveBonus = 0;
  private int remainingGoldBonus = 0;
  private int livesLeftBonus = 0;
  private bool perfectGame = false;
  private string highScoreTable;
  /// <summary>
  /// Starts at 10, one past the last board index, so no row is highlighted unless GameOver places
  /// the score.
  /// </summary>
  private int scorePosition = 10;
  /// <summary>
  /// False when the game began with no lives, which hides the lives row in the summary.
  /// </summary>
  private bool livesAreRelevant = true;

  public override void OnSubGUI() {
    DoGameOverGUI();
  }

  /// <summary>
  /// Unspent gold counts only once some gold has been spent; every RTSBuilding owned by the player
  /// object adds its sell price and is reported to BalanceEngine.
  /// </summary>
  private int CalculateRemainingGold() {
    int total = Player.instance.HasSpentGold ? Player.instance.GoldLeft : 0;
    RTSBuilding[] buildings = (RTSBuilding[])FindObjectsOfType(typeof(RTSBuilding));
    foreach ( RTSBuilding other in buildings ) {
      if ( other.owner == Player.instance.gameObject ) {
        BalanceEngine.PlayerHasSelected(other.componentId);
        total += other.SellPrice();
      }
    }
    return total;
  }

  public void GameOver(bool playerVictory) {
    if ( !Player.instance.InGame ) {
      DoGameOver();
    } else {
      // The inactive check lets scoring run once; a later call after activation changes nothing,
      // so the board is not updated twice.
      if ( !gameObject.active ) {
        CameraController.Instance.SetToLocus();
        gameObject.active = true;
        isPlayerVictory = playerVictory;
        float endTime = Time.time;
        elapsedTime = endTime - Player.instance.StartTime;
        // Paused time is removed and the result clamped at 0; 300 seconds since start with 20
        // paused gives 280.
        elapsedTime -= PauseState.PauseTime();
        if ( elapsedTime < 0 ) {
          elapsedTime = 0;
        }

        baseScore = Player.instance.Score;
        victoryBonus = isPlayerVictory ? ScoreModel.VictoryBonus : 0;
        // The early wave bonus counts only if the player has at least one kill.
        earlyWaveBonus = (Player.instance.Kills > 0) ? Player.instance.Bonus : 0;
        remainingGoldBonus = CalculateRemainingGold() * ScoreModel.GoldBonus;

        if ( Player.instance.InitialLives > 0 ) {
          livesAreRelevant = true;
          perfectGame = (Player.instance.InitialLives == Player.instance.LivesLeft);
          if ( perfectGame && playerVictory ) {
            livesLeftBonus = ScoreModel.PerfectGameBonus;
          } else if ( playerVictory ) {
            // The kept fraction of lives scales LifeBonus: with LifeBonus 1000 and 3 of 4 lives
            // left, (int)(1000 * 0.75) = 750.
            livesLeftBonus = (int)((float)ScoreModel.LifeBonus * ((float)Player.instance.LivesLeft / (float)Player.instance.InitialLives));
          } else {
            livesLeftBonus = 0;
          }
        } else {
          livesAreRelevant  = false;
          perfectGame = false;
          livesLeftBonus = 0;
        }

        totalScore = baseScore + victoryBonus + earlyWaveBonus + remainingGoldBonus + livesLeftBonus;


        // ====
        // Report playtime data to the server.
        // ====

        GameConfig.instance.SetPref("PT", (GameConfig.instance.GetPref("PT", 0) + (int)elapsedTime).ToString());

        BalanceEngine.SetGameLength((int)elapsedTime);
        // Adds one life's share of LifeBonus to the enemy points; LifeBonus 1000 with 4 lives adds
        // 250. The metric sent is the total minus this figure.
        int scoreableEnemyPoints = MetaSpawner.Instance.PossiblePointsFromEnemies + ((Player.instance.InitialLives > 0) ? (int)((float)ScoreModel.LifeBonus * (1.0f/(float)Player.instance.InitialLives)) : 0);
        BalanceEngine.SetDataVersion(GameConfig.instance.GetPref("bi", -1));
        BalanceEngine.SetSuccessMetric(totalScore - scoreableEnemyPoints);
        BalanceEngine.instance.NotifyServer();


        // ====
        // High score check.
        // ====

        GameConfig config = GameConfig.instance;
        if ( config ) {
          // This gameCode key is kept in highScoreTable so DoGameOverGUI reads the same board.
          highScoreTable = config.gameCode;
          if ( !Player.instance.Cheated ) {
            int saveMe = -1;
            int[] board = HighScoreHelper.GetHighScores(highScoreTable);
            // Insertion into a descending board of at least ten entries: the first slot the total
            // strictly beats takes it, and each later slot takes the value displaced above it,
            // dropping the old tenth. Board 90, 70, 50 with total 80 becomes 90, 80, 70, 50; a tie
            // never places.
            for ( int i = 0; i < 10; i++ ) {
              if ( saveMe >= 0 ) {
                int tmp = board[i];
                board[i] = saveMe;
                saveMe = tmp;
              } else if ( totalScore > board[i] ) {
                scorePosition = i;
                isHighScore = true;
                saveMe = board[i];
                board[i] = totalScore;
              }
            }
            HighScoreHelper.SetHighScores(highScoreTable, board);
          }
        } else {
          Debug.Log("Couldn't find GameConfig.  That ain't right!");
        }

        BroadcastMessage("OnGameEvent", new GameEvent(gameObject, isPlayerVictory ? "OnWin" : "OnLose"), SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  // Ensures that there are no remnants between restarts
  protected void DoGameOver() {
    PauseState.SetMetaPaused(false);
    PauseState.Flush();
    Application.LoadLevel(0);
  }

  private void DoGameOverGUI() {
    GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent("Game Over"), GUI.skin.window);
    Util.GUIPushColor(isPlayerVictory ? Color.green : Color.red);
    GUILayout.Label(isPlayerVictory ? "WINNER!" : "You lose!");
    Util.GUIPopColor();

    if(isHighScore) {
      Util.GUIPushColor(Color.green);
      GUILayout.Label("CONGRATULATIONS!  You got a high score!");
      Util.GUIPopColor();
    } else {
      // Being nice...
      Util.GUIPushColor(Color.red + Color.green);
      // The color pushed above is red plus green, which adds up to yellow.
      GUILayout.Label("You did not get a high score, sorry.");
      Util.GUIPopColor();
    }
    GUILayout.BeginVertical("subwindow", GUILayout.Height(150));
    GUILayout.BeginHorizontal();
    GUILayout.Label("Base Score:", "leftlabel");
    GUILayout.FlexibleSpace();
    GUILayout.Label(baseScore.ToString(), "rightlabel");
    GUILayout.EndHorizontal();
    GUILayout.BeginHorizontal();
    GUILayout.Label("Victory Bonus:", "leftlabel");
    GUILayout.FlexibleSpace();
    GUILayout.Label(victoryBonus.ToString(), "rightlabel");
    GUILayout.EndHorizontal();
    GUILayout.BeginHorizontal();
    GUILayout.Label("Early Wave Bonus:", "leftlabel");
    GUILayout.FlexibleSpace();
    GUILayout.Label(earlyWaveBonus.ToString(), "rightlabel");
    GUILayout.EndHorizontal();
    GUILayout.BeginHorizontal();
    GUILayout.Label("Wealth Bonus:", "leftlabel");
    GUILayout.FlexibleSpace();
    GUILayout.Label(remainingGoldBonus.ToString(), "rightlabel");
    GUILayout.EndHorizontal();
    if (livesAreRelevant) {
      GUILayout.BeginHorizontal();
      if (perfectGame) {
        GUILayout.Label("Perfect Game Bonus:", "leftlabel");
      } else {
        GUILayout.Label("Remaining Lives Bonus:", "leftlabel");
      }
      GUILayout.FlexibleSpace();
      GUILayout.Label(livesLeftBonus.ToString(), "rightlabel");
      GUILayout.EndHorizontal();
    }
    GUILayout.Space(20);
    GUILayout.BeginHorizontal();
    GUILayout.Label("Total:", "leftlabel");
    GUILayout.FlexibleSpace();
    GUILayout.Label(totalScore.ToString(), "rightlabel");
    GUILayout.EndHorizontal();
    GUILayout.FlexibleSpace();
    GUILayout.EndVertical();

    // Reads the board under the key set in GameOver; the row at scorePosition gets the "selected"
    // style suffix.
    GUILayout.BeginVertical("subwindow", GUILayout.Height(210));
    GameConfig config = GameConfig.instance;
    if ( config ) {
      int[] board = HighScoreHelper.GetHighScores(highScoreTable);
      for ( int i = 0; i < 10; i++ ) {
        GUILayout.BeginHorizontal();
        string suffix = i == scorePosition ? "selected" : "";
        GUILayout.Label((i+1).ToString(), "highscoreleft" + suffix);
        GUILayout.FlexibleSpace();
        GUILayout.Label(board[i].ToString(), "highscoreright" + suffix);
        GUILayout.EndHorizontal();
      }
    }
    GUILayout.FlexibleSpace();
    GUILayout.EndVertical();
    GUILayout.FlexibleSpace();
    if ( !Player.instance.Cheated ) {
      if ( GUILayout.Button("Taunt your friends!") ) {
        // The Challenge text gets the score and game name, and spaces become %20 before it is
        // opened as a URL.
        string msg = GetMsg("Challenge").Replace("@SCORE@", totalScore.ToString()).Replace("@GAMEMODE@", GameConfig.instance.gameName).Replace(" ", "%20");
        Application.OpenURL(msg);
        if ( Screen.fullScreen || Application.isEditor ) {
          ModalDialogGUI.Show(GetMsg("FYI"), GetMsg("FYIEmail"), 350, 200);
        }
        BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
      }
    } else {
      // Cheaters see a button whose click is ignored.
      GUILayout.Button("Cheater. :p");
    }
    // Subtle Nagging
    {
      // Based on example script, via docs, for PingPong.
      Color pulse = new Color(1.0f, 1.0f, 1.0f, 0.5f + Mathf.PingPong(Time.time*2f, 0.5f));
      // PingPong of twice the time over 0.5 makes the alpha swing between 0.5 and 1.0 once every
      // half second.
      Util.GUIPushColor(pulse);
      if ( GUILayout.Button("Try Again") ) {
        Application.LoadLevel(Application.loadedLevel);
        BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
      }
      Util.GUIPopColor();
      if ( GUILayout.Button("Back to main menu") ) {
        BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
        DoGameOver();
      }
      // Though inside the braces, this still closes the area begun at the top of the method.
      GUILayout.EndArea();
    }
  }
}
