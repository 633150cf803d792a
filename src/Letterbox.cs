using UnityEngine;

/// <summary>
/// Draws black bars at the top and bottom of the screen, with a height that eases between zero and
/// a tenth of the effective screen height over CameraController.Instance.lerpTime. Callers use
/// SetTargetState, and Update advances the animation.
/// </summary>
public class Letterbox : MonoBehaviour
{
	public GUISkin skin;
	
	public bool debugToggleState = false;
	
	private bool targetState = false;
	/// <summary>
	/// The last fully reached state; it differs from targetState only while the bars are moving.
	/// </summary>
	private bool currentState = false;
	
	private float elapsedTime = 0.0f;
	
	private static Letterbox s_Instance;
	
	public static Letterbox Instance {
		get {
			if (s_Instance == null) {
				s_Instance = (Letterbox) GameObject.FindObjectOfType(typeof(Letterbox));
			}
			return s_Instance;
		}
	}
	
	private int effectivePixels = 0;
	
	void OnGUI()
	{
		GUI.skin = skin;
		GUI.depth++;

		Util.GUIPushColor(Color.black);
		Rect topRect = new Rect(0, 0, MachineCapabilities.EffectiveWidth, effectivePixels);
		GUILayout.BeginArea(topRect, "", Util.CustomStyle("letterbox"));
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		
		Rect bottomRect = new Rect(0, MachineCapabilities.EffectiveHeight-effectivePixels, MachineCapabilities.EffectiveWidth, effectivePixels);
		GUILayout.BeginArea(bottomRect, "", Util.CustomStyle("letterbox"));
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		Util.GUIPopColor();
	}
	
	public void SetTargetState(bool state)
	{
		this.targetState = state;
		// Reversing mid-move keeps the height continuous: with lerpTime 1 and bars 0.3 s into
		// opening, asking for closed sets currentState true and elapsedTime 0.7, which gives the
		// same height. Asking for the state already reached restarts the move from the other end.
		if (this.targetState == this.currentState) {
			this.currentState = !this.targetState;
			this.elapsedTime = CameraController.Instance.lerpTime - this.elapsedTime;
		} else {
			this.elapsedTime = 0.0f;
		}
	}
	
	void Update()
	{
		if (debugToggleState) {
			SetTargetState(!currentState);
			debugToggleState = false;
		}
		
		if (targetState != currentState) {
			float maxTime = CameraController.Instance.lerpTime;
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= maxTime) {
				currentState = targetState;
				elapsedTime = maxTime;
			}
			UpdateEffectivePixels(maxTime);
		}
	}
	
	protected void UpdateEffectivePixels(float maxTime)
	{
		if (this.targetState) {
			// With EffectiveHeight 600, each bar is 60 pixels when fully open and 30 halfway.
			this.effectivePixels = (int) (MachineCapabilities.EffectiveHeight/10.0f*(this.elapsedTime/maxTime));
		} else {
			this.effectivePixels = (int) (MachineCapabilities.EffectiveHeight/10.0f -
			                              MachineCapabilities.EffectiveHeight/10.0f*(this.elapsedTime/maxTime));
		}
	}
}
