// Engine stand-in: Unity's Bounds (value type: axis-aligned box).
using System;

namespace UnityEngine {
	/// <summary>
	/// Unity's Bounds also exposes center, size and extents, Contains and more; this stub offers
	/// only min, max, Encapsulate and IntersectRay.
	/// </summary>
	[Serializable]
	public struct Bounds {
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public void Encapsulate(Vector3 p) {
			Vector3 lo = min, hi = max;
			lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
			hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			m_Extents = (hi - lo) * 0.5f;
			m_Center = lo + m_Extents;
		}

		// Slab method; the distance is 0 when the ray starts inside.
		public bool IntersectRay(Ray ray, out float distance) {
			distance = 0f;
			Vector3 o = ray.origin, dir = ray.direction, lo = min, hi = max;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (dir[i] == 0f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (far < Math.Max(near, 0f)) return false;
			distance = Math.Max(near, 0f);
			return true;
		}
	}
}
