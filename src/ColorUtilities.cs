using UnityEngine;

/// <summary>
/// Colour helpers; the shifts work in HSV and keep the alpha.
/// </summary>
public static class ColorUtilities {
	public static Color[] CreateColorArray(int length, Color color) {
		Color[] colors = new Color[length];
		for (int i = 0; i < length; i++)
			colors[i] = color;
		return colors;
	}

	// Turns the hue by degrees, wrapping: 360 is a full turn, -90 the same as 270.
	public static Color HueShift(Color color, float degrees) {
		float h, s, v;
		Color.RGBToHSV(color, out h, out s, out v);
		return FromHSV(Mathf.Repeat(h + degrees / 360f, 1f), s, v, color.a);
	}

	// Multiplies the HSV value (brightness) by value, clamped to 0..1: ChangeHue uses it as a
	// factor swinging between 0 (black) and 1 (unchanged).
	public static Color ValueShift(Color color, float value) {
		float h, s, v;
		Color.RGBToHSV(color, out h, out s, out v);
		return FromHSV(h, s, Mathf.Clamp01(v * value), color.a);
	}

	// Multiplies the HSV saturation by scale, clamped to 0..1: 0 gives grey, 1 leaves it as is.
	public static Color SaturationScale(Color color, float scale) {
		float h, s, v;
		Color.RGBToHSV(color, out h, out s, out v);
		return FromHSV(h, Mathf.Clamp01(s * scale), v, color.a);
	}

	static Color FromHSV(float h, float s, float v, float alpha) {
		Color color = Color.HSVToRGB(h, s, v);
		color.a = alpha;
		return color;
	}
}
