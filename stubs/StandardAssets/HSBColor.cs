// Stand-in for a hue/saturation/brightness colour helper the game took from elsewhere; not its original code.
using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each 0..1.
/// </summary>
public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	/// <summary>
	/// The RGB colour: the hue picks one of six sectors of the colour wheel, saturation pulls
	/// towards grey and brightness scales the result.
	/// </summary>
	public Color ToColor() {
		float r = b;
		float g = b;
		float bl = b;
		if (s > 0) {
			// A hue of 1 wraps round to 0, red.
			float sector = h * 6.0f;
			int whole = (int) sector;
			float f = sector - whole;
			int i = whole % 6;
			float p = b * (1.0f - s);
			float q = b * (1.0f - s * f);
			float t = b * (1.0f - s * (1.0f - f));
			switch (i) {
			case 0: r = b; g = t; bl = p; break;
			case 1: r = q; g = b; bl = p; break;
			case 2: r = p; g = b; bl = t; break;
			case 3: r = p; g = q; bl = b; break;
			case 4: r = t; g = p; bl = b; break;
			default: r = b; g = p; bl = q; break;
			}
		}
		return new Color(r, g, bl, a);
	}
}
