/*
 * Draws the in-game control window with menu, pause and wave buttons, camera zoom and rotation
 * keys, and the lives and score readouts. Opening the main menu sets rememberingPauseState. While
 * it is set, OnDisable saves the meta pause and forces it on, and OnEnable restores the saved
 * value and clears the flag. With DistributionPolicy.skipZoom the window loses its zoom row, and
 * zoom works only from the key, behind the "dz" preference.
 */
using UnityEngine;

public class GameMenuGUI : MenuGUI {
    public TutorialInquiryGUI tutorialGui;
    public GUIBehavior menuGui;

    public Color dangerColor = Color.red;
    public Color safeColor = Color.green;

    public override void Start() {
        if (DistributionPolicy.skipZoom) {
            // Takes 20 off the height for the zoom row that won't be drawn and marks the layout
            // dirty, all before base.Start runs.
            layoutInfo.ySize -= 20;
            InitManager(false);
            mgr.SetDirty() ;
        }
        base.Start();
    }


    private bool rememberingPauseState;
    private bool currentPauseState;
    public override void OnEnable() {
        base.OnEnable();
        if (rememberingPauseState) {
            PauseState.SetMetaPaused(currentPauseState);
            rememberingPauseState = false;
        }
        // Brings back the tutorial prompt each time this window is enabled, until the tutorial has
        // been presented.
        if (!tutorialGui.tutorialPresentedFlag)
            tutorialGui.gameObject.SetActiveRecursively(true);
    }
    public override void OnDisable() {
        base.OnDisable();
        if (rememberingPauseState) {
            // Saved before meta pause is forced on, so OnEnable can put back the state from before
            // the menu opened.
            currentPauseState = PauseState.IsMetaPaused();
            PauseState.SetMetaPaused(true);
        }
    }

    public override void OnSubGUI() {
        GUILayout.BeginArea(layoutInfo.LayoutRect, Util.GUIContent("Game"), GUI.skin.window);

        GUILayout.BeginHorizontal();

        if (GUILayout.Button("[M]enu")
            || InputHelper.GetButtonDown("m")
        ) {
            // The menu button does nothing while meta paused.
            if (!PauseState.IsMetaPaused()) {
                BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
                rememberingPauseState = true;
                menuGui.gameObject.SetActiveRecursively(true);
            }
        }

        if (GUILayout.Button((PauseState.IsUserPaused() ? "Un[p]ause" : "[P]ause"))
            || InputHelper.GetButtonDown("p")
        ) {
            BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
            // Toggles the user pause; unlike the menu and zoom buttons, it is not blocked by meta
            // pause.
            PauseState.SetPaused(!PauseState.IsUserPaused());
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        bool playersTurn = Player.instance.InGame;
        if (!playersTurn) {
            Color oldColor = GUI.color;
            // Before the game starts the button pulses: PingPong(Time.time, 0.5) swings from 0 to
            // 0.5 and back each second, so alpha runs between 0.5 and 1.0.
            Color newColor = new Color(0.5f, 1.0f, 0.5f, 0.5f + Mathf.PingPong(Time.time, 0.5f));
            Util.GUIPushColor(oldColor * newColor);
        }
        if (GUILayout.Button(
            (playersTurn ? "Next Wave" : "Start Game") +
            " [space]"
            )
            || InputHelper.GetButtonDown("space")
        ) {
            // Starting a wave is ignored while PauseState reports paused.
            if (!PauseState.IsPaused()) {
                BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
                Player.instance.CurrentWave.NextRound();
            }
        }
        if (!playersTurn) {
            Util.GUIPopColor();
        }

        GUILayout.EndHorizontal();

        bool selectionExists = SelectionManager.instance.GetSelection().Count > 0;
        if (!DistributionPolicy.skipZoom) {
            // Zooming in follows the first selected entity, or goes to the locus when nothing is
            // selected; zooming out clears the target.
            string zoomLabel = (CameraController.Instance.IsOnDefault() ? "[Z]oom In" : "[Z]oom Out");
            if (GUILayout.Button(zoomLabel)
            || InputHelper.GetButtonDown("z")) {
                if (!PauseState.IsMetaPaused()) {
                    BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
                    if (CameraController.Instance.IsOnDefault()) {
                        if (selectionExists)
                            CameraController.Instance.SetCameraTarget(SelectionManager.instance.GetSelection()[0].transform);
                        else
                            CameraController.Instance.SetToLocus();
                    } else {
                        CameraController.Instance.ClearTarget();
                    }
                }
            }

            // Right is checked first, so pressing both in one frame rotates right only.
            if (InputHelper.GetButtonDown("right")
            && !PauseState.IsMetaPaused()) {
                CameraController.Instance.RotateRight();
            } else if (InputHelper.GetButtonDown("left")
            && !PauseState.IsMetaPaused()) {
                CameraController.Instance.RotateLeft();
            }
        } else {
            // Same zoom toggle as above, reachable only by key and only with the "dz" preference
            // on.
            if(GameConfig.instance.GetPref("dz", false) && InputHelper.GetButtonDown("z") && !PauseState.IsMetaPaused()) {
                BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
                if (CameraController.Instance.IsOnDefault()) {
                    if (selectionExists)
                        CameraController.Instance.SetCameraTarget(SelectionManager.instance.GetSelection()[0].transform);
                    else
                        CameraController.Instance.SetToLocus();
                } else {
                    CameraController.Instance.ClearTarget();
                }
            }
        }

        // LivesLeft over InitialLives is the blend factor between dangerColor and safeColor, e.g.
        // 5 of 10 lives gives 0.5.
        if (Player.instance.attributes.Value(Attr.InitialLives) > 0) {
        Util.GUIPushColor(
        GUI.color *
        Colorx.Slerp(
        dangerColor,
        safeColor,
        ((float) Player.instance.LivesLeft)/((float)Player.instance.InitialLives)
        )
        );

        GUILayout.BeginHorizontal();
        GUILayout.Label(GetMsg("LivesLeft"), "leftlabel");
        GUILayout.FlexibleSpace();
        int lives = Player.instance.LivesLeft;
        GUILayout.Label(lives.ToString(), "rightlabel");
        GUILayout.EndHorizontal();

        Util.GUIPopColor();
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label(GetMsg("Score"), "leftlabel");
        GUILayout.FlexibleSpace();
        // The bonus is appended only when positive, e.g. "120 + 30".
        GUILayout.Label(
            Player.instance.Score.ToString()
            + (Player.instance.Bonus>0 ? (" + " + Player.instance.Bonus) : ""),
            "rightlabel");
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
}
