/*
 * Shows the saved high-score boards for each game mode and sub mode. Each pass reads the modes
 * from the NewGameGUI on gameGui's object, caching mode names once and rebuilding sub mode labels,
 * then draws a mode chooser, a tab grid of sub modes and the ten scores stored under
 * "mode/submode". Picking a new mode resets the sub mode to 0.
 */
using UnityEngine;


public class HighScoreGUI : GUIBehavior {
  public MenuGUI gameGui;
  public int chosenGameMode = 0;
  public int chosenSubMode = 0;
  protected string[] GameModeNames = null;

  public override void OnSubGUI() {
    DoHighScoreGUI();
  }

  public void DoHighScoreGUI() {
    GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent(GetMsg("DisplayName")), GUI.skin.window);
    NewGameGUI ng = (NewGameGUI)gameGui.gameObject.GetComponent(typeof(NewGameGUI));
    int idx = 0;
    if ( GameModeNames == null ) {
      GameModeNames = new string[ng.gameModes.Length];
      foreach ( GameModeDefinition gmd in ng.gameModes ) {
        GameModeNames[idx++] = gmd.name;
      }
    }
    string[] subModeNames = new string[ng.gameModes[chosenGameMode].subModes.Length];
    idx = 0;
    foreach ( GameSubModeDefinition gsmd in ng.gameModes[chosenGameMode].subModes ) {
      // An empty label falls back to the definition's name.
      subModeNames[idx++] = (gsmd.label != "") ? gsmd.label : gsmd.name;
    }
    GUILayout.BeginHorizontal();
    // Game Mode chooser
    GUILayout.BeginVertical();
    Rect chooseRect = GUILayoutUtility.GetRect(140, 150, "button");
    int newChosenGameMode = GUI.SelectionGrid(chooseRect, chosenGameMode, GameModeNames, 1, "button");
    if ( newChosenGameMode != chosenGameMode ) {
      BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
      chosenGameMode = newChosenGameMode;
      chosenSubMode = 0;
    }
    GUILayout.EndVertical();

    // Score table
    GUILayout.BeginVertical();

    // Tabs default to 5 per row unless the mode sets highScoreTabs. More names than that doubles
    // the strip to 60 pixels; fewer sets the row to exactly that many tabs. With 5 per row, 7
    // names give height 60, while 3 names give 3 per row at height 30.
    int tabsPerRow = 5;
    int subModeHeight = 30;
    if ( ng.gameModes[chosenGameMode].highScoreTabs != 0 ) {
      tabsPerRow = ng.gameModes[chosenGameMode].highScoreTabs;
    }
    if ( subModeNames.Length > tabsPerRow ) {
      subModeHeight *= 2;
    } else if ( subModeNames.Length < tabsPerRow ) {
      tabsPerRow = subModeNames.Length;
    }

    Rect rect = GUILayoutUtility.GetRect(300, subModeHeight, "button");
    // Keeps the index inside the current mode's sub modes, since the saved index may come from a
    // mode with more tabs.
    int clampedSubMode = Mathf.Min(chosenSubMode, subModeNames.Length - 1);
    chosenSubMode = GUI.SelectionGrid(rect, clampedSubMode, subModeNames, tabsPerRow, "tabbutton");
    if ( chosenSubMode != clampedSubMode ) {
      BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
    }

    GameConfig config = GameConfig.instance;
    if ( config ) {
      // Uses clampedSubMode, the selection held before this pass's click, so a newly picked tab
      // shows its scores from the next pass.
      string tab = chosenGameMode.ToString() + "/" + clampedSubMode.ToString();
      int[] board = HighScoreHelper.GetHighScores(tab);
      for ( idx = 0; idx < 10; idx++ ) {
        GUILayout.BeginHorizontal();
        GUILayout.Label((idx+1).ToString(), "highscoreleft");
        GUILayout.FlexibleSpace();
        GUILayout.Label(board[idx].ToString(), "highscoreright");
        GUILayout.EndHorizontal();
      }
    }
    GUILayout.EndVertical();
    GUILayout.EndHorizontal();
    GUILayout.FlexibleSpace();
    if ( GUILayout.Button(GetMsg("CancelWithShortcut")) || InputHelper.GetCancelDown() ) {
      BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
      gameGui.gameObject.SetActiveRecursively(true);
    }
    GUILayout.EndArea();
  }
}
