/*
 * Shows a stored message-of-the-day in a scrolling window until the player closes it. Start reads
 * the MOTD text and the MOTDSeen preference. The window draws only while the text is non-empty and
 * not acknowledged. Close stores MOTDSeen=1 and disables the component, and ShowNews clears the
 * flag and enables it again.
 */
using UnityEngine;

public class MotdGUI : GUIBehavior {
	/// <summary>
	/// This flag is static, so every MotdGUI instance shares it.
	/// </summary>
	private static bool		acknowledged = false;
	private	Vector2			scrollPosition	= new Vector2(0.0f, 0.0f);
	protected string		news			= "";
	
	public override void Start() {
		GetNews();
	}
	
	public void ShowNews() {
		acknowledged = false;
		enabled = true;
	}
	
	private void GetNews() {
		news = GameConfig.instance.GetPrefAsString("MOTD","");
	 	// A stored value of 1 means the news was already closed once, so it stays hidden on later
	 	// runs.
	 	acknowledged = GameConfig.instance.GetPref("MOTDSeen",0) == 1;
	}
	
	public override void OnSubGUI() {
		DoMotdGUI();
	}
	
	private void DoMotdGUI() {
		if(!acknowledged && news != "") {
			GUILayout.BeginArea(layoutInfo.LayoutRect,Util.GUIContent("News"),GUI.skin.window); {
				GUILayout.Space(20);
				
				scrollPosition = GUILayout.BeginScrollView(scrollPosition);
				GUILayout.Label(news);
				GUILayout.EndScrollView();
				
				GUILayout.FlexibleSpace();
				
				GUILayout.BeginHorizontal();
					GUILayout.BeginVertical();
					GUILayout.EndVertical();
				
					GUILayout.BeginVertical();
					GUILayout.EndVertical();
				
					// Closing is remembered in the preferences, not only for this session.
					if(GUILayout.Button("Close")) {
						acknowledged = true;
						GameConfig.instance.SetPref("MOTDSeen",1);
						enabled = false;
					}
				GUILayout.EndHorizontal();
			} GUILayout.EndArea();
		}
	}
}
