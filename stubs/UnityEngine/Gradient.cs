// Engine stand-in: Unity's Gradient with its colour and alpha keys (linear between keys, clamped outside them).
using System;

namespace UnityEngine {
	[Serializable]
	public struct GradientColorKey {
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey {
		public float alpha, time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient {
		[SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		[SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientColorKey[] colorKeys {
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set { m_ColorKeys = (GradientColorKey[])value.Clone(); Array.Sort(m_ColorKeys, (p, q) => p.time.CompareTo(q.time)); }
		}
		public GradientAlphaKey[] alphaKeys {
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set { m_AlphaKeys = (GradientAlphaKey[])value.Clone(); Array.Sort(m_AlphaKeys, (p, q) => p.time.CompareTo(q.time)); }
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		/// <summary>
		/// Keys are always blended linearly here, while Unity's Gradient also has a mode whose
		/// Fixed setting holds each key's value until the next key.
		/// </summary>
		public Color Evaluate(float t) {
			Color c = Color.white;
			int n = m_ColorKeys.Length;
			if (n > 0) {
				int i = 0;
				while (i < n && m_ColorKeys[i].time < t) i++;
				if (i == 0) c = m_ColorKeys[0].color;
				else if (i == n) c = m_ColorKeys[n - 1].color;
				else {
					GradientColorKey p = m_ColorKeys[i - 1], q = m_ColorKeys[i];
					c = Color.Lerp(p.color, q.color, (t - p.time) / (q.time - p.time));
				}
			}
			float a = 1f;
			n = m_AlphaKeys.Length;
			if (n > 0) {
				int i = 0;
				while (i < n && m_AlphaKeys[i].time < t) i++;
				if (i == 0) a = m_AlphaKeys[0].alpha;
				else if (i == n) a = m_AlphaKeys[n - 1].alpha;
				else {
					GradientAlphaKey p = m_AlphaKeys[i - 1], q = m_AlphaKeys[i];
					a = Mathf.Lerp(p.alpha, q.alpha, (t - p.time) / (q.time - p.time));
				}
			}
			c.a = a;
			return c;
		}
	}
}
