/*
 * Floating text that rises, fades out and turns to face the main camera each frame. It destroys
 * itself once lifetime seconds have passed. Start registers the pause callback once and then runs
 * OnStart, which detaches the label from its parent and places it for the first frame. While
 * either pause is on, the callback disables the component, which halts Update.
 */
using UnityEngine;

public class TransientLabel : MonoBehaviour {
	public float			lifetime;
	public float			speed;
	public Color			textColor;
	
	private PauseCallback	pc = null;
	private string			localName;
	
	private bool			isStarted = false;
	private bool			isDying = false;

	private float			elapsedTime = 0.0f;
	
	public string text {
		get {
			// Each access fetches the TextMesh again, so the object must carry one.
			TextMesh myTextMesh = (TextMesh) this.GetComponent(typeof(TextMesh));
			return myTextMesh.text;
		}
		set {
			TextMesh myTextMesh = (TextMesh) this.GetComponent(typeof(TextMesh));
			myTextMesh.text = value;
		}
	}
	
	protected PauseCallback GetPauseCallback() {
		if (pc == null) {
			pc = new PauseCallback(
				delegate(bool userPauseState, bool metaPauseState) {
					if (this == null || this.gameObject == null) {
						if (Application.isEditor) {
							Debug.Log("TransientLabel(" + localName + ").PauseCallback:  This REALLY should NOT have happened!");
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
	
	public virtual void OnStart() {
		// Detaching makes the label move in world space, apart from whatever spawned it.
		transform.parent = null;
		Adjust();
	}
	
	public void Start() {
		if (! isStarted) {
			isStarted = true;
			PauseState.AddPauseCallback(GetPauseCallback());
			OnStart();
		}
	}
	
	public virtual void OnDestroy() {
		PauseState.RemovePauseCallback(GetPauseCallback());
	}
	
	public void SelfDestruct() {
		if (! isDying) {
			isDying = true;
			OnDestroy();
			Destroy(gameObject);
		}
	}
	
	void Update() {
		// Time is added before Adjust, and the label is destroyed on the frame where elapsed time
		// reaches lifetime.
		elapsedTime += Time.deltaTime;
		Adjust();
		if (elapsedTime >= lifetime) {
			SelfDestruct();
		}
	}
	
	public void Adjust() {
		// Travel in the up direction, bit by bit
		Vector3 p = transform.position;
		p.y += Time.deltaTime * speed;
		transform.position = p;
		
		// Compute an "alpha" that goes from zero to one as we wind down our lifetime
		float alpha = elapsedTime / lifetime;
		// Clamped so that overshooting lifetime takes away no more than 1 of alpha. For example,
		// with lifetime 2 s and 0.5 s elapsed, alpha is 0.25, so a textColor with alpha 1 is drawn
		// at alpha 0.75.
		if (alpha >= 1.0f) {
			alpha = 1.0f;
		}
		
		// Fade towards reducing the "alpha" (brightness) of the material
		renderer.material.color = textColor - new Color(0, 0, 0, alpha);
		
		// And, turn to face the camera
		transform.LookAt(
			transform.position + Camera.main.transform.rotation * Vector3.forward,
			Camera.main.transform.rotation * Vector3.up
		);
	}
}
