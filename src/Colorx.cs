using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class Colorx {
	/// <summary>
	/// Spherical blend from a to b: the RGB direction turns along the arc between the two colours
	/// while its length (brightness) and the alpha change linearly, so red to green passes through
	/// a bright yellow instead of the dull olive of a straight lerp. t is clamped to 0..1.
	/// </summary>
	public static Color Slerp(Color a, Color b, float t) {
		t = Mathf.Clamp01(t);
		float lengthA = Mathf.Sqrt(a.r * a.r + a.g * a.g + a.b * a.b);
		float lengthB = Mathf.Sqrt(b.r * b.r + b.g * b.g + b.b * b.b);
		float alpha = a.a + (b.a - a.a) * t;

		// Black has no direction, and nearly equal directions have no arc to follow: blend straight.
		float dot = a.r * b.r + a.g * b.g + a.b * b.b;
		float crossR = a.g * b.b - a.b * b.g;
		float crossG = a.b * b.r - a.r * b.b;
		float crossB = a.r * b.g - a.g * b.r;
		float angle = Mathf.Atan2(Mathf.Sqrt(crossR * crossR + crossG * crossG + crossB * crossB), dot);
		if (lengthA < 0.0001f || lengthB < 0.0001f || angle < 0.0001f) {
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, alpha);
		}

		float sinAngle = Mathf.Sin(angle);
		float length = lengthA + (lengthB - lengthA) * t;
		// Weights of the two unit directions, scaled to the blended length.
		float wa = Mathf.Sin((1.0f - t) * angle) / sinAngle / lengthA * length;
		float wb = Mathf.Sin(t * angle) / sinAngle / lengthB * length;
		return new Color(a.r * wa + b.r * wb, a.g * wa + b.g * wb, a.b * wa + b.b * wb, alpha);
	}
}
