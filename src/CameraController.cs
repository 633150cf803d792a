/*
 * Moves the camera between targets, either snapping to a target and parenting to it at once or
 * interpolating there over lerpTime in Update, and spins the default target about the world origin
 * in 90-degree steps. SetCameraTarget records the start as an offset from the new target and picks
 * the destination: zero offset with the target's rotation, or targetPos with targetRotEuler.
 * Update advances that interpolation and parents the camera to the target when it ends. While a
 * spin coroutine runs, retargeting is refused and the interpolation pauses. With the "hm" pref on,
 * the menu window's alpha fades along with the move.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {
	public GUIComponentManager menuToHide;
	/// <summary>
	/// Found lazily by Instance on first access.
	/// </summary>
	static protected CameraController s_Instance = null;
	/// <summary>
	/// Mirrors the "hm" pref; the callback registered in Start keeps it in sync with later changes.
	/// </summary>
	static protected bool hideMenu = true;
	
	public Transform locus;
	public float lerpTime = 0.5f;
	
	public Vector3 targetPos;
	public Vector3 targetRotEuler;
	/// <summary>
	/// Built once in Awake, so later edits to targetRotEuler do not reach it.
	/// </summary>
	Quaternion targetRot;
	Transform target;
	Transform defaultTarget;
	
	bool isAtTarget;

	/// <summary>
	/// True when the current move ends at the target's own origin and rotation instead of
	/// targetPos/targetRot.
	/// </summary>
	bool useZero = false;
	
	float elapsedTime = 0;
	Vector3 startPos;
	Vector3 destPos;
	Quaternion startRot;
	Quaternion destRot;
	
	Color originalMenuColor;
	
	
	void Start()
	{
		hideMenu = GameConfig.instance.GetPref("hm", false);
		GameConfig.instance.AddPrefCallback("hm", 
			delegate(object v) { hideMenu = (bool)v; });
	}
	
	static public CameraController Instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = (CameraController)FindObjectOfType(typeof(CameraController));
			return s_Instance;
		}
	}
	
	void Awake()
	{
		targetRot = Quaternion.Euler(targetRotEuler);
		if (menuToHide != null)
			originalMenuColor = menuToHide.windowColor;
	}
	
	public bool IsOnDefault()
	{
		return target == defaultTarget;
	}
	
	public bool IsOnTarget(Transform t)
	{
		return target == t;
	}

	public void ReplaceCameraTarget(Transform t)
	{
		transform.parent = t;
		target = t;
	}

	public void SetCameraTarget(Transform t, bool snapTo = false, bool mUseZero = false)
	{		
		// Retargeting mid-spin is refused because the spin is moving the default target the camera
		// would fly to.
		if (t == target || spinning > 0) return;

		if (Letterbox.Instance != null)
		{
			// The letterbox shows for every target except the default one.
			Letterbox.Instance.SetTargetState(t != defaultTarget);
		}
			
		EntitySelectron.ShowRadiusSphere = (t == defaultTarget || t == locus);

		target = t;
		useZero = mUseZero;
		if (snapTo)
		{
			isAtTarget = true;
			transform.parent = target;
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
		else
		{
			elapsedTime = 0;
			isAtTarget = false;
			// Unparented first so the old target cannot drag the camera; the start is kept
			// relative to the target so the move follows a moving target.
			transform.parent = null;
			startPos = transform.position - target.position;
			startRot = transform.rotation;
			if (useZero)
			{
				destPos = Vector3.zero;
				destRot = target.rotation;
			}
			else
			{
				destPos = targetPos;
				destRot = targetRot;
			}
		}
	}
	
	public void SetDefaultTarget(Transform d)
	{
		defaultTarget = d;
		// Snaps immediately with zero offset, so the camera sits exactly on the default target.
		SetCameraTarget(d, true, true);
	}

	public void RotateLeft()
	{
		if (isAtTarget && target == defaultTarget)
		{
			// The counter is unbounded; Orientation wraps it into 0..3.
			orientation++;
			StartCoroutine(RotateDefaultTarget(90f));
		}
	}
	
	public void RotateRight()
	{
		if (isAtTarget && target == defaultTarget)
		{
			orientation--;
			StartCoroutine(RotateDefaultTarget(-90f));
		}
	}
	
	int spinning = 0;
	int orientation = 0;
	public int Orientation
	{
		// Double modulo keeps negatives in range: orientation -1 gives (-1 % 4) = -1, +4 = 3, % 4
		// = 3.
		get { return ((orientation % 4) + 4) % 4; }
	}
	public float rotationTime = 1f;
	/// <summary>
	/// Applies only the change since the previous frame, so the rotations sum to angle. SmoothStep
	/// clamps its fraction, so the frame after rotationTime passes adds the remainder. For example,
	/// angle 90 and rotationTime 1 give about 45 degrees by 0.5 seconds and exactly 90 at the end.
	/// </summary>
	protected IEnumerator RotateDefaultTarget(float angle)
	{
		spinning++;
		Transform t = defaultTarget.transform;
		float elapsed = 0, prog = 0;
		float div = 1f / rotationTime;
		
		do
		{
			elapsed += Time.deltaTime;
			float apply = Mathf.SmoothStep(0, angle, elapsed * div) - prog;
			prog += apply;
			t.RotateAround(Vector3.zero, Vector3.up, apply);
			yield return new WaitForEndOfFrame();
		} while (elapsed <= rotationTime);
		
		spinning--;
	}

	public void SetToLocus()
	{
		SetCameraTarget(locus, false, false);
	}	
	
	public void ClearTarget()
	{
		SetCameraTarget(defaultTarget, false, true);
	}
	
	public void ClearTarget(Transform t)
	{
		if (target == t)
			SetCameraTarget(defaultTarget, false, true);
	}
	
	public void Update()
	{
		if (!isAtTarget && spinning == 0)
		{	
			elapsedTime += Time.deltaTime;
			if (elapsedTime > lerpTime)
				elapsedTime = lerpTime;

			// Fades in when heading to the default target and out otherwise; with lerpTime 0.5 and
			// 0.25 elapsed, alpha is 0.5 either way.
			float alpha = (target == defaultTarget) ? (elapsedTime / lerpTime) : (1 - (elapsedTime / lerpTime));
			
			
			if (hideMenu && menuToHide != null)
			{
				// Only the alpha channel is scaled; the RGB of the original colour is kept.
				menuToHide.windowColor = originalMenuColor * new Color(1,1,1,alpha);
			}
			if (elapsedTime < lerpTime)
			{		
				transform.position = 
					target.position +
					Vector3.Lerp(startPos, destPos, elapsedTime / lerpTime);
				transform.rotation =
					Quaternion.Slerp(startRot, destRot, elapsedTime / lerpTime);
			}
			else
			{
				// The final frame sets the exact destination and parents the camera, so it then
				// follows the target without further interpolation.
				isAtTarget = true;
				transform.parent = target;
				transform.position = target.position + destPos;
				transform.rotation = destRot;
			}
		}
	}
}
