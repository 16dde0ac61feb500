// Engine stand-in: Unity's Object (base of every engine object): name, the null rule for destroyed objects, Instantiate, Destroy, finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextId;
		[NonSerialized] readonly int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		/// <summary>
		/// Gives the short type name here, while Unity gives the full one, such as
		/// UnityEngine.GameObject.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		/// <summary>
		/// Compares references only here, while in Unity a destroyed object also Equals null, as it
		/// does with ==.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return id; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, b)) return true;
			return !Alive(a) && !Alive(b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) World.ScheduleDestroy(obj, t); }
		/// <summary>
		/// Marks the root above a child object here, while Unity acts on root objects only and
		/// warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		// The array is of the asked type itself, so callers may cast it.
		public static Object[] FindObjectsOfType(Type type) {
			IEnumerable<Object> found = type == typeof(GameObject) || type.IsAssignableFrom(typeof(GameObject))
				? World.gameObjects.Where(g => Alive(g) && !g.IsAsset && g.activeInHierarchy)
				: World.components.Where(c => Alive(c) && type.IsInstanceOfType(c) && !c.gameObject.IsAsset && c.gameObject.activeInHierarchy);
			var list = found.ToList();
			var result = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) result.SetValue(list[i], i);
			return (Object[])result;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
