using UnityEngine;

// This script turns Unity's fog off while this camera renders.
[System.Serializable]
[AddComponentMenu("Rendering/Skip Fog Layer")]
[RequireComponent(typeof(Camera))]
public class SkipFogLayer : MonoBehaviour 
{
	private bool revertFogState;

	public SkipFogLayer()
	{
		revertFogState = false;
	}

	public void OnPreRender() // Called before rendering the camera
	{
		revertFogState = RenderSettings.fog;
		RenderSettings.fog = false; // deactivate fog
	}

	public void OnPostRender() // Called after rendering the camera
	{
		RenderSettings.fog = revertFogState; // revert fog state
	}

	public void Main()
	{
	}
}
