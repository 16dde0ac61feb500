// Engine stand-in: Unity's Quaternion (value type, Unity maths; Euler angles in degrees, applied Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine {
	[Serializable]
	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// q = qy * qx * qz, worked out in double.
		public static Quaternion Euler(float x, float y, float z) {
			double h = Math.PI / 360.0;
			double sx = Math.Sin(x * h), cx = Math.Cos(x * h), sy = Math.Sin(y * h), cy = Math.Cos(y * h);
			double sz = Math.Sin(z * h), cz = Math.Cos(z * h);
			return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

		// From the rotation matrix R = Ry * Rx * Rz.
		public Vector3 eulerAngles {
			get {
				double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
				if (n == 0) return Vector3.zero;
				double X = x / n, Y = y / n, Z = z / n, W = w / n;
				double sx = Math.Max(-1.0, Math.Min(1.0, -2 * (Y * Z - W * X)));
				double ax, ay, az;
				if (Math.Abs(sx) < 0.999999) {
					ax = Math.Asin(sx);
					ay = Math.Atan2(2 * (X * Z + W * Y), 1 - 2 * (X * X + Y * Y));
					az = Math.Atan2(2 * (X * Y + W * Z), 1 - 2 * (X * X + Z * Z));
				} else {
					// gimbal lock: put the whole turn about the vertical into y
					ax = sx > 0 ? Math.PI / 2 : -Math.PI / 2;
					ay = Math.Atan2(-2 * (X * Z - W * Y), 1 - 2 * (Y * Y + Z * Z));
					az = 0;
				}
				return new Vector3(Deg(ax), Deg(ay), Deg(az));
			}
			set { this = Euler(value); }
		}
		static float Deg(double rad) {
			double d = rad * (180.0 / Math.PI) % 360.0;
			if (d < 0) d += 360.0;
			float f = (float)d;
			return f >= 360f ? 0f : f;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			if (axis.sqrMagnitude < 1E-12f) return identity;
			axis.Normalize();
			double h = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static float Angle(Quaternion a, Quaternion b) {
			float d = Dot(a, b);
			// Unity's Angle tests the absolute dot product against the threshold, so a pair with a
			// dot just above -1 (the same rotation with all signs flipped) gives exactly 0 there;
			// here it gives a small nonzero angle from Acos.
			return d > 0.999999f ? 0f : Mathf.Acos(Mathf.Min(Mathf.Abs(d), 1f)) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t);
			float d = Dot(a, b);
			if (d < 0f) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			if (d > 0.9995f) return Mix(a, b, 1f - t, t);
			double th = Math.Acos(d), s = Math.Sin(th);
			return Mix(a, b, (float)(Math.Sin((1 - t) * th) / s), (float)(Math.Sin(t * th) / s));
		}

		// Weighted sum, normalized.
		static Quaternion Mix(Quaternion a, Quaternion b, float wa, float wb) {
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float n = (float)Math.Sqrt(Dot(q, q));
			return n < Mathf.Epsilon ? identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion l, Quaternion r) {
			return new Quaternion(
				l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
				l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
				l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
				l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);
		}

		// v' = v + w*t + u x t, with u = (x,y,z) and t = 2 (u x v).
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals(object o) {
			if (!(o is Quaternion)) return false;
			Quaternion q = (Quaternion)o;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
