/*
 * Draws a centered dialog with a title, a message and a Continue button over a full-screen
 * backdrop, and is reached through a scene singleton that is found on first use. Show stores the
 * text and size, remembers the current meta-pause state and then meta-pauses. OnGUI draws only
 * while the dialog is visible. Continue hides the dialog, restores the remembered pause state and
 * broadcasts an OnClick GameEvent.
 */
using UnityEngine;

public class ModalDialogGUI : AttributedBehaviour {
	public GUISkin	skin;
	
	/// <summary>
	/// The instance getter fills this cache, and OnApplicationQuit clears it.
	/// </summary>
	private static ModalDialogGUI	s_Instance = null;
	public string title;
	public string message;
	public int xSize;
	public int ySize;
	private bool visible;
	private bool currentPauseState;
	
	public static ModalDialogGUI instance {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(ModalDialogGUI)) as ModalDialogGUI;
				if (s_Instance == null) Debug.Log("Could not locate a ModalDialogGUI object.  You have to have exactly one ModalDialogGUI in the scene.");
			}
			return s_Instance;
		}
	}
	private void OnApplicationQuit() {
		s_Instance = null;
	}
	public static void Show(string t,string m,int width,int height) {
		instance.DoShow(t,m,width,height);
	}
	
	protected void DoShow(string t,string m,int width,int height) {
		xSize = width;
		ySize = height;
		message = m;
		title = t;
		visible = true;
		// The state is saved before pausing, so Continue puts back whatever was in force before
		// the dialog opened instead of always unpausing.
		currentPauseState = PauseState.IsMetaPaused();
		PauseState.SetMetaPaused(true);
	}
	
	public void OnGUI() {
		if(!visible) return;
		// A negative depth draws this OnGUI above panels with higher depth values, so the dialog
		// sits on top.
		GUI.depth = -10;
		GUI.skin = skin;
		Rect backdrop = new Rect(0.0f,0.0f,Screen.width,Screen.height);
		// This is an empty label-styled area over the whole screen, drawn first so it lies behind
		// the dialog.
		GUILayout.BeginArea(backdrop, "", GUI.skin.FindStyle ("label"));
		{
			// Block mouse events.
		}
		GUILayout.EndArea();
		
		// Integer centering: a 350x200 dialog on a 1024x768 screen starts at (337,284).
		Rect dialog	  = new Rect((Screen.width-xSize)/2,(Screen.height-ySize)/2,xSize,ySize);
		GUILayout.BeginArea(dialog,title,GUI.skin.window);
		{
			GUILayout.Label(message);
			GUILayout.FlexibleSpace();
			if(GUILayout.Button(GetMsg("Continue"))) {
				visible = false;
				PauseState.SetMetaPaused(currentPauseState);
				GameEvent e = new GameEvent(gameObject,"OnClick");
				gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
			}
		}
		GUILayout.EndArea();
		
		// Kill events this frame, finally.
		if(Event.current.type == EventType.MouseDown) {
			Event.current.Use();
		}
	}
}
