/*
 * Throbs the color of a "Translucent Diamond" material while selected. Activation remembers that
 * material and its color, Update ping-pongs its color between the saved color and throbColor, and
 * deactivation puts the saved color back.
 */
using UnityEngine;

public class GemSelectron : Selectron {
	public Color throbColor;
	private Color oldColor;
	private Color effThrobColor;
	
	private Material mat;
	
	private bool isActive;
	private float elapsedTime;

	protected override void InitProperties() {
		base.InitProperties();
		properties[Property.ThrobSpeed] = Properties.instance.Get(propertyKey + ".ThrobSpeed", 10.0f);
	}

	public override bool IsActive() {
		return isActive;
	}
	public override void DeactivateSelectron() {
		isActive = false;
		// mat stays null when no matching material was found, so deactivation then changes
		// nothing.
		if (mat != null) {
			mat.color = oldColor;
		}
	}

	public override void ActivateSelectron() {
		Component[] comparr = GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer r in comparr) {
			foreach (Material m in r.materials) {
				if (m.shader.name == "Translucent Diamond") {
					oldColor = m.color;
					effThrobColor = throbColor;
					mat = m;
					// The break leaves only the inner loop, so a match on a later renderer
					// overwrites mat and oldColor.
					break;
				}
			}
		}
		isActive = true;
		elapsedTime = 0.0f;
	}

	void Update() {
		if (!isActive)
			return;

		elapsedTime += Time.deltaTime;

		if (mat != null) {
			// elapsedTime times the speed bounces between 0 and 1. At speed 10, 0.1 s gives 1 and
			// 0.15 s gives 0.5.
			float l = Mathf.PingPong(elapsedTime * (float) properties[Property.ThrobSpeed], 1.0f);
			mat.color = Colorx.Slerp(oldColor, effThrobColor, l);
		}
	}
}
