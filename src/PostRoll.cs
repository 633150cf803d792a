using UnityEngine;

/// <summary>
/// Shows the end-of-trial screen. Start removes the QuitManager component and works out how much
/// demo time is left. OnGUI draws postRollTexture above a buy button and a quit button, whose tint
/// depends on that remainder and whose alpha pulses.
/// </summary>
public class PostRoll : MonoBehaviour
{
	public GUISkin skin;
	public Texture2D postRollTexture;

	protected int minutesRemaining = 0;
	protected float remainder = 0.0f;
	
	private void Start()
	{
		int remainingTime;
		int allowedTime;
		
		Debug.Log("Initializing Post-Roll...");

		if (QuitManager.Instance != null) {
			Destroy(QuitManager.Instance);
		}
		
		remainingTime = VersionCheck.instance.RemainingDemoTime();
		allowedTime = VersionCheck.instance.allowedDemoTime;
		remainder = (float) remainingTime / (float) allowedTime;
		// This comes to the remaining seconds over 60, truncated: 600 of 1800 seconds gives
		// remainder 0.333 and 10 minutes. Only the minute count is clamped at zero.
		minutesRemaining = (int)(remainder * (allowedTime / 60.0f));
		if (minutesRemaining < 0) {
			minutesRemaining = 0;
		}
	}
	
	public void OnGUI()
	{
		GUI.skin = skin;

		// Make a group on the center of the screen
		Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
		GUILayout.BeginArea(screenRect, "", "unwindow");

		// PingPong over 0 to 0.5 at double time keeps the alpha between 0.5 and 1, with a full
		// cycle every half second.
		float lerp = 0.5f + Mathf.PingPong(Time.time*2, 0.5f);
		
		// Empty space at the top
		GUILayout.FlexibleSpace();

		GUILayout.BeginVertical();

		// Logo and image and stuff
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(Util.GUIContent(postRollTexture));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		// A little space
		GUILayout.Space(20);
		
		// Buttons
		GUILayout.BeginHorizontal();
		
		GUILayout.FlexibleSpace();
		
		Color redC = new Color(1, 0.5f, 0.5f, lerp);
		Color greenC = new Color(0.5f, 1, 0.5f, lerp);
		// This push must be matched by the GUIPopColor below; both buttons sit between the two
		// calls.
		Util.GUIPushColor(Colorx.Slerp(redC, greenC, remainder));
		
		// Purchase
		if (GUILayout.Button("Buy It! [" + minutesRemaining + " trial minutes remaining]", GUILayout.Width(250))) {
			Debug.Log("Buy button clicked.");
			
			Application.OpenURL(VersionCheck.instance.buyUrl);
			Application.Quit();
		}
		GUILayout.Space(30);
		
		// Quit
		if (GUILayout.Button("Maybe later...", GUILayout.Width(150))) {
			Debug.Log("Quit button clicked.");
			Application.Quit();
		}
		
		Util.GUIPopColor();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		// Extra space at the bottom
		GUILayout.FlexibleSpace();
		
		// Close the screenRect
		GUILayout.EndArea();
	}
}
