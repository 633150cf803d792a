/*
 * Animates the _Blend and _AntiBlend shader floats back and forth each frame, with inspector pause
 * toggles.
 */
using UnityEngine;

public class DebugDamageBouncer : MonoBehaviour {
	/// <summary>
	/// Static, so pausing one instance pauses every instance.
	/// </summary>
	private static bool r_pause = false;
	public bool pause = false;
	public bool unpause = false;
	public DebugDamageBouncer()
	{
	}
	
	public void Update()
	{
		if (pause)
			r_pause = true;
		else if (unpause)
			r_pause = false;
		// The flags act as one-shot buttons and are cleared every frame.
		unpause = false;
		pause = false;
		
		if (r_pause)
			return;
		
		// Rises 0 to 1 and falls back over each two seconds.
		float ratio = Mathf.PingPong(Time.time, 1);
		foreach (Material mat in renderer.materials)
		{
			mat.SetFloat("_Blend", ratio);
			mat.SetFloat("_AntiBlend", 1 - ratio);
		}
	}
}
