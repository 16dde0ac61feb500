// Engine stand-in: Unity's Color (value type, RGBA floats, Unity maths and HSV conversion).
using System;
using System.Globalization;

namespace UnityEngine {
	[Serializable]
	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		/// <summary>
		/// Unity also defines Color*Color, float*Color and Color/float, an indexer and conversions
		/// to and from Vector4; this stub offers only +, -, Color*float and the comparisons.
		/// </summary>
		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static Color operator *(Color x, float f) { return new Color(x.r * f, x.g * f, x.b * f, x.a * f); }
		public static bool operator ==(Color x, Color y) {
			Color d = x - y;
			return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944E-11f;
		}
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) {
			if (!(o is Color)) return false;
			Color c = (Color)o;
			return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }

		public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return x + (y - x) * t; }

		public static void RGBToHSV(Color c, out float H, out float S, out float V) {
			float max = Math.Max(c.r, Math.Max(c.g, c.b)), d = max - Math.Min(c.r, Math.Min(c.g, c.b));
			V = max;
			S = max > 0f ? d / max : 0f;
			if (d <= 0f) { H = 0f; return; }
			float h = max == c.r ? (c.g - c.b) / d : max == c.g ? 2f + (c.b - c.r) / d : 4f + (c.r - c.g) / d;
			H = h / 6f;
			if (H < 0f) H += 1f;
		}

		public static Color HSVToRGB(float H, float S, float V) {
			if (S <= 0f) return new Color(V, V, V, 1f);
			float h = (H - (float)Math.Floor(H)) * 6f;
			int i = (int)Math.Floor(h) % 6;
			float f = h - (float)Math.Floor(h), p = V * (1f - S), q = V * (1f - S * f), t = V * (1f - S * (1f - f));
			switch (i) {
				case 0: return new Color(V, t, p, 1f);
				case 1: return new Color(q, V, p, 1f);
				case 2: return new Color(p, V, t, 1f);
				case 3: return new Color(p, q, V, 1f);
				case 4: return new Color(t, p, V, 1f);
				default: return new Color(V, p, q, 1f);
			}
		}
	}
}
