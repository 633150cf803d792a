/*
 * Draws a licence registration window driven by the response VersionCheck returns. With no
 * response it shows a description, an email field and Submit, Buy and Cancel buttons. Submit sends
 * the email and swaps the buttons for a pulsing wait label. A response shows its message, with a
 * warning icon when not OK, keeps the form after a failed response, and offers only Cancel after a
 * successful one. Cancel reactivates the game panel.
 */
using UnityEngine;

public class RegisterGUI : GUIBehavior {
	public Texture2D	warningIcon;
	public MenuGUI		gameGui;
	protected bool		isSubmitted		= false;
	protected string	email			= "";
	
	public override void OnSubGUI() {
		DoRegisterGUI();
	}
	
	private void DoRegisterGUI() {
		LicenseCheckResponse	r	= VersionCheck.instance.GetLicensingResponse();
		
		GUILayout.BeginArea(layoutInfo.LayoutRect,Util.GUIContent(GetMsg("DisplayName")),GUI.skin.window); {
			if(r != null) {
				// Any response clears the submitted flag, so after a failed check the buttons
				// return for another try.
				isSubmitted = false;
				if(r != null && !r.isOk) {
					GUILayout.Label(new GUIContent(GetMsg("ResponseHeader") + " " + r.msg,warningIcon),GUI.skin.customStyles[0]);
				} else {
					GUILayout.Label(GetMsg("ResponseHeader") + " " + r.msg);
				}
			} else {
				if(r != null && !r.isOk) {
					GUILayout.Label(new GUIContent(GetMsg("Description"),warningIcon),GUI.skin.customStyles[0]);
				} else {
					GUILayout.Label(GetMsg("Description"));
				}
			}
			if(r == null || !r.isOk) {
				GUILayout.BeginHorizontal();
					GUILayout.Label("Email Address:",(GUIStyle)"leftlabel");
					GUILayout.FlexibleSpace();
					// Input is capped at 255 characters.
					email = GUILayout.TextField(email,255);
				GUILayout.EndHorizontal();
			
				GUILayout.FlexibleSpace();
				
				if(!isSubmitted) {
					GUILayout.BeginHorizontal();
					if(GUILayout.Button("Submit")) {
						GameEvent e = new GameEvent(gameObject,"OnClick");
						gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
						isSubmitted = true;
						VersionCheck.instance.SubmitLicense(email);
					}
					if(GUILayout.Button(GetMsg("Buy"))) {
						GameEvent e = new GameEvent(gameObject,"OnClick");
						gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
						Application.OpenURL(VersionCheck.instance.buyUrl);
						// Only in full screen or in the editor does it also show a 350x200 modal
						// FYI dialog.
						if(Screen.fullScreen || Application.isEditor) {
							ModalDialogGUI.Show(GetMsg("FYI"),GetMsg("FYISite"),350,200);
						}
					}
					if(GUILayout.Button(GetMsg("CancelWithShortcut")) || InputHelper.GetCancelDown(false)) {
						GameEvent e = new GameEvent(gameObject,"OnClick");
						gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
						gameGui.gameObject.SetActiveRecursively(true);
					}
					GUILayout.EndHorizontal();
				} else {
					Color c = GUI.color;
					// Alpha pulses between 0.5 and 1.0. PingPong over 0.5 with time doubled
					// completes one cycle every half second.
					c.a = 0.5f + Mathf.PingPong(Time.time*2.0f,0.5f);
					Util.GUIPushColor(c);
					GUILayout.Label(GetMsg("PleaseWait"));
					Util.GUIPopColor();
				}
			} else if(GUILayout.Button(GetMsg("CancelWithShortcut")) || InputHelper.GetCancelDown(false)) {
				GameEvent e = new GameEvent(gameObject,"OnClick");
				gameObject.BroadcastMessage("OnGameEvent",e,SendMessageOptions.DontRequireReceiver);
				gameGui.gameObject.SetActiveRecursively(true);
			}
		} GUILayout.EndArea();
	}
}
