// Engine stand-in: Unity's 2D physics world (trigger and collision messages between overlapping colliders), Physics2D (the layer collision matrix), Collision2D, ContactPoint2D and Collision (3D, type only).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct ContactPoint2D {
		public Vector2 point { get; internal set; }
	}

	public class Collision2D {
		public Collider2D collider { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	public class Collision { }

	// The layer collision matrix of the project's physics settings: every pair of layers meets until the host says otherwise.
	public static class Physics2D {
		static readonly HashSet<int> s_Ignored = new HashSet<int>();
		static int Key(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			if (ignore) s_Ignored.Add(Key(layer1, layer2)); else s_Ignored.Remove(Key(layer1, layer2));
		}
		internal static bool Ignores(int layer1, int layer2) { return s_Ignored.Contains(Key(layer1, layer2)); }
		internal static void Reset() { s_Ignored.Clear(); }
	}

	internal static class Physics2DWorld {
		class Contact {
			public Collider2D a, b;
			public bool trigger, seen, gone, toldA, toldB;  // toldX: X got its Enter
			public Vector2 point;
		}

		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
		static readonly Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();
		// Exits wait here while messages of a step are sent, so that every Enter of that step comes first.
		static readonly Queue<KeyValuePair<Contact, bool>> s_Exits = new Queue<KeyValuePair<Contact, bool>>();
		static bool s_Busy;
		static int s_NextId;

		internal static void Add(Rigidbody2D b) { if (!bodies.Contains(b)) bodies.Add(b); }

		internal static void Add(Collider2D c) {
			if (c.registered) return;
			c.registered = true;
			if (c.id == 0) c.id = ++s_NextId;
			s_Colliders.Add(c);
		}

		// Ends the collider's contacts; the other sides of its triggers are told OnTriggerExit2D.
		internal static void Remove(Collider2D c) {
			if (!c.registered) return;
			c.registered = false;
			s_Colliders.Remove(c);
			List<Contact> ended = new List<Contact>();
			foreach (Contact x in s_Contacts.Values) if ((object)x.a == c || (object)x.b == c) ended.Add(x);
			foreach (Contact x in ended) End(x, (object)x.b == c, (object)x.a == c);
			Flush();
		}

		static void End(Contact x, bool toA, bool toB) {
			if (x.gone) return;
			x.gone = true;
			s_Contacts.Remove(Key(x.a, x.b));
			if (!x.trigger) return;
			if (toA) s_Exits.Enqueue(new KeyValuePair<Contact, bool>(x, true));
			if (toB) s_Exits.Enqueue(new KeyValuePair<Contact, bool>(x, false));
		}

		static void Flush() {
			if (s_Busy) return;
			s_Busy = true;
			while (s_Exits.Count > 0) {
				KeyValuePair<Contact, bool> e = s_Exits.Dequeue();
				Contact x = e.Key;
				if (e.Value ? x.toldA : x.toldB) Tell(e.Value ? x.a : x.b, "OnTriggerExit2D", e.Value ? x.b : x.a);
			}
			s_Busy = false;
		}

		static long Key(Collider2D a, Collider2D b) {
			return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
		}

		// Sends to the collider's object, and to its rigidbody's object when that is another one.
		static void Tell(Collider2D c, string message, object arg) {
			if (!c.registered || !c.gameObject.activeInHierarchy) return;
			GameObject go = c.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D rb = c.attachedRigidbody;
			if (rb != null && (object)rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static Collision2D Hit(Collider2D other, Vector2 point) {
			return new Collision2D {
				collider = other,
				contacts = new[] { new ContactPoint2D { point = point } }
			};
		}

		internal static void Step(float dt) {
			foreach (Rigidbody2D b in bodies) if (b.gameObject.activeInHierarchy) b.Step(dt);

			List<Collider2D> live = new List<Collider2D>();
			foreach (Collider2D c in s_Colliders) {
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				c.Build();
				c.body = c.attachedRigidbody;
				live.Add(c);
			}
			live.Sort((a, b) => a.wMin.x.CompareTo(b.wMin.x));  // sweep along x
			foreach (Contact x in s_Contacts.Values) x.seen = false;
			List<Contact> now = new List<Contact>();
			for (int i = 0; i < live.Count; i++) {
				Collider2D a = live[i];
				for (int j = i + 1; j < live.Count && live[j].wMin.x <= a.wMax.x; j++) {
					Collider2D b = live[j];
					if (a.body == null && b.body == null || (object)a.body == b.body) continue;
					if (Physics2D.Ignores(a.gameObject.layer, b.gameObject.layer)) continue;
					if (a.wMax.y < b.wMin.y || b.wMax.y < a.wMin.y) continue;
					Vector2 p;
					if (!Overlap(a, b, out p)) continue;
					long k = Key(a, b);
					Contact x;
					if (!s_Contacts.TryGetValue(k, out x)) s_Contacts[k] = x = new Contact { a = a, b = b, trigger = a.isTrigger || b.isTrigger };
					x.seen = true;
					x.point = p;
					now.Add(x);
				}
			}
			List<Contact> ended = new List<Contact>();
			foreach (Contact x in s_Contacts.Values) if (!x.seen) ended.Add(x);
			foreach (Contact x in ended) End(x, true, true);
			Flush();

			s_Busy = true;
			foreach (Contact x in now) {
				if (x.trigger) {
					Tell(x.a, x.toldA ? "OnTriggerStay2D" : "OnTriggerEnter2D", x.b);
					x.toldA = true;
					Tell(x.b, x.toldB ? "OnTriggerStay2D" : "OnTriggerEnter2D", x.a);
					x.toldB = true;
				} else {
					if (!x.toldA) { x.toldA = true; Tell(x.a, "OnCollisionEnter2D", Hit(x.b, x.point)); }
					if (!x.toldB) { x.toldB = true; Tell(x.b, "OnCollisionEnter2D", Hit(x.a, x.point)); }
				}
			}
			s_Busy = false;
			Flush();
		}

		internal static void Reset() {
			bodies.Clear();
			foreach (Collider2D c in s_Colliders) c.registered = false;
			s_Colliders.Clear();
			s_Contacts.Clear();
			s_Exits.Clear();
			s_Busy = false;
			LayerMask.Reset();
			Physics2D.Reset();
		}

		// Overlap of two world shapes, with a point inside the overlap.
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 p) {
			p = a.wCentre;
			if (a.wPaths == null && b.wPaths == null) {
				Vector2 d = b.wCentre - a.wCentre;
				float ra = a.wRadius, rb = b.wRadius;
				if (d.sqrMagnitude > (ra + rb) * (ra + rb)) return false;
				float m = d.magnitude;
				// Halfway between the two rims on the line of centres, kept inside both circles.
				if (m > 0f) p = a.wCentre + d * (Mathf.Clamp((ra + m - rb) * 0.5f, Math.Max(-ra, m - rb), Math.Min(ra, m + rb)) / m);
				return true;
			}
			if (a.wPaths == null || b.wPaths == null) {
				Collider2D c = a.wPaths == null ? a : b, q = a.wPaths == null ? b : a;
				for (int i = 0; i < q.wPaths.Length; i++)
					if (Touches(c, q, i) && CirclePolygon(c.wCentre, c.wRadius, q.wPaths[i], out p)) return true;
				return false;
			}
			for (int i = 0; i < a.wPaths.Length; i++) {
				if (!Touches(b, a, i)) continue;
				for (int j = 0; j < b.wPaths.Length; j++)
					if (a.wpMax[i].x >= b.wpMin[j].x && b.wpMax[j].x >= a.wpMin[i].x && a.wpMax[i].y >= b.wpMin[j].y && b.wpMax[j].y >= a.wpMin[i].y
						&& PolygonPolygon(a.wPaths[i], b.wPaths[j], out p)) return true;
			}
			return false;
		}

		// Whether path i of q meets the bounds of c (and has an area).
		static bool Touches(Collider2D c, Collider2D q, int i) {
			return q.wPaths[i].Length >= 3 && q.wpMax[i].x >= c.wMin.x && c.wMax.x >= q.wpMin[i].x && q.wpMax[i].y >= c.wMin.y && c.wMax.y >= q.wpMin[i].y;
		}

		// The centre itself when inside the polygon, else the nearest point of the outline.
		static bool CirclePolygon(Vector2 c, float r, Vector2[] poly, out Vector2 p) {
			p = c;
			if (Inside(c, poly)) return true;
			float best = float.PositiveInfinity;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++) {
				Vector2 e = poly[i] - poly[j];
				float l = e.sqrMagnitude;
				Vector2 q = poly[j] + e * (l > 0f ? Mathf.Clamp01(Vector2.Dot(c - poly[j], e) / l) : 0f);
				float d = (q - c).sqrMagnitude;
				if (d < best) { best = d; p = q; }
			}
			return best <= r * r;
		}

		// Crossing edges (the crossing point), else one holding the other (one of its vertices); concave shapes work.
		static bool PolygonPolygon(Vector2[] a, Vector2[] b, out Vector2 p) {
			for (int i = 0, j = a.Length - 1; i < a.Length; j = i++)
				for (int k = 0, l = b.Length - 1; k < b.Length; l = k++)
					if (Cross(a[j], a[i], b[l], b[k], out p)) return true;
			p = a[0];
			if (Inside(a[0], b)) return true;
			p = b[0];
			return Inside(b[0], a);
		}

		static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 p) {
			Vector2 r = b - a, s = d - c, ac = c - a;
			float den = r.x * s.y - r.y * s.x;
			p = a;
			if (den == 0f) return false;
			float t = (ac.x * s.y - ac.y * s.x) / den, u = (ac.x * r.y - ac.y * r.x) / den;
			if (t < 0f || t > 1f || u < 0f || u > 1f) return false;
			p = a + r * t;
			return true;
		}

		// Even-odd rule.
		static bool Inside(Vector2 p, Vector2[] poly) {
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
				if ((poly[i].y > p.y) != (poly[j].y > p.y)
					&& p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x) inside = !inside;
			return inside;
		}
	}
}
