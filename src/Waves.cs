/*
 * Each frame, oscillates the material's texture scale around the repeat values and shifts its
 * offset to match, so the texture appears to swell and drift.
 */
using UnityEngine;

[System.Serializable]
public class Waves : MonoBehaviour {
	
	public float  scrollSpeed 	= 0.25f;
	public float m_SpeedX = 5.0f;
	public float m_SpeedY = 5.0f;
	public float m_RepeatX = 1.0f;
	public float m_RepeatY = 1.0f;
	public float m_StretchX = 0.125f;
	public float m_StretchY = 0.125f;
	public float m_VertWaveHeight = 2.0f;
	

	public void Update() {
		// With defaults at time 0, X scale is 1.125 and Y scale 1.0, giving offset (-1.25,
		// -1.125).
		float changingScaleX = Mathf.Cos(Time.time / (m_SpeedX)) * (m_StretchX) + (m_RepeatX);
		float changingScaleY = Mathf.Sin(Time.time / (m_SpeedY)) * (m_StretchY) + (m_RepeatY);
		
		renderer.material.mainTextureOffset = new Vector2((changingScaleX + m_StretchX) * -1, (changingScaleY + m_StretchY) * -1);
		
		//set the main uv to whatever scale has been adjusted to
		renderer.material.mainTextureScale = new Vector2(changingScaleX, changingScaleY);
	}

	public void Main() {
	}
}
