using UnityEngine;

[System.Serializable]
public class Caustics : MonoBehaviour {
	
	public float  scrollSpeed 	= 0.25f;
	public int m_SpeedX = 5;
	public int m_SpeedY = 5;
	public int m_RepeatX = 1;
	public int m_RepeatY = 1;
	public float m_StretchX = 0.125f;
	public float m_StretchY = 0.125f;
	public int m_VertWaveHeight = 2;
	
	public void Update() {
		// Mathf is expecting float, cast to and save as floats first
		float changingScaleX = Mathf.Cos(Time.time / ((float)(m_SpeedX))) * m_StretchX + m_RepeatX;
		float changingScaleY = Mathf.Sin(Time.time / ((float)(m_SpeedY))) * m_StretchY + m_RepeatY;
		
		renderer.material.mainTextureOffset = new Vector2(changingScaleX * -1 / 2, changingScaleY * -1 * m_VertWaveHeight);
		
		//set the main uv to whatever scale has been adjusted to
		renderer.material.mainTextureScale = new Vector2(changingScaleX, changingScaleY);
	}

	public void Main() {
	}
}
