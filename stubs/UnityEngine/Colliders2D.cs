// Engine stand-in: Unity's Collider2D, CircleCollider2D, BoxCollider2D and PolygonCollider2D (shapes in local space, tested in world space by Physics2DWorld).
using System;

namespace UnityEngine {
	/// <summary>
	/// Unity's Collider2D also offers bounds, OverlapPoint, IsTouching and more; this stub makes
	/// public only isTrigger, offset and attachedRigidbody.
	/// </summary>
	public abstract class Collider2D : Behaviour {
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		// Runtime state of Physics2DWorld: registration and this step's world shape
		// (a circle when wPaths is null, else polygons with their bounds).
		[NonSerialized] internal int id;
		[NonSerialized] internal bool registered;
		[NonSerialized] internal Rigidbody2D body;
		[NonSerialized] internal Vector2 wCentre, wMin, wMax;
		[NonSerialized] internal float wRadius;
		[NonSerialized] internal Vector2[][] wPaths;
		[NonSerialized] internal Vector2[] wpMin, wpMax;

		internal abstract void Build();

		// Local paths (plus offset) to world polygons; the arrays are kept between steps.
		internal void BuildPaths(Vector2[][] local) {
			int n = local.Length;
			if (wPaths == null || wPaths.Length != n) { wPaths = new Vector2[n][]; wpMin = new Vector2[n]; wpMax = new Vector2[n]; }
			Transform t = transform;
			Vector2 off = offset;
			float x0 = float.PositiveInfinity, y0 = x0, x1 = float.NegativeInfinity, y1 = x1;
			for (int i = 0; i < n; i++) {
				Vector2[] l = local[i] ?? new Vector2[0];
				if (wPaths[i] == null || wPaths[i].Length != l.Length) wPaths[i] = new Vector2[l.Length];
				float a0 = float.PositiveInfinity, b0 = a0, a1 = float.NegativeInfinity, b1 = a1;
				for (int k = 0; k < l.Length; k++) {
					Vector2 p = t.TransformPoint(l[k] + off);
					wPaths[i][k] = p;
					a0 = Math.Min(a0, p.x); b0 = Math.Min(b0, p.y); a1 = Math.Max(a1, p.x); b1 = Math.Max(b1, p.y);
				}
				wpMin[i] = new Vector2(a0, b0);
				wpMax[i] = new Vector2(a1, b1);
				x0 = Math.Min(x0, a0); y0 = Math.Min(y0, b0); x1 = Math.Max(x1, a1); y1 = Math.Max(y1, b1);
			}
			wMin = new Vector2(x0, y0);
			wMax = new Vector2(x1, y1);
			wCentre = (wMin + wMax) * 0.5f;
		}

		void OnEnable() { Physics2DWorld.Add(this); }
		void OnDisable() { Physics2DWorld.Remove(this); }
		void OnDestroy() { Physics2DWorld.Remove(this); }
	}

	public class CircleCollider2D : Collider2D {
		public float radius { get; set; } = 0.5f;

		internal override void Build() {
			Vector3 s = transform.lossyScale;
			wPaths = null;
			wCentre = transform.TransformPoint(offset);
			wRadius = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			Vector2 r = new Vector2(wRadius, wRadius);
			wMin = wCentre - r;
			wMax = wCentre + r;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = Vector2.one;

		internal override void Build() {
			float x = size.x * 0.5f, y = size.y * 0.5f;
			BuildPaths(new[] { new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) } });
		}
	}

	public class PolygonCollider2D : Collider2D {
		Vector2[][] m_Paths = { new Vector2[0] };

		public int pathCount {
			get { return m_Paths.Length; }
			set {
				Vector2[][] p = new Vector2[value][];
				for (int i = 0; i < value; i++) p[i] = i < m_Paths.Length ? m_Paths[i] : new Vector2[0];
				m_Paths = p;
			}
		}
		public Vector2[] points { get { return GetPath(0); } set { SetPath(0, value); } }
		public Vector2[] GetPath(int index) { return (Vector2[])m_Paths[index].Clone(); }
		public void SetPath(int index, Vector2[] points) { m_Paths[index] = (Vector2[])points.Clone(); }

		internal override void Build() { BuildPaths(m_Paths); }
	}
}
