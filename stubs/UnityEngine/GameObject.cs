// Engine stand-in: Unity's GameObject: components, activation (Awake/OnEnable/OnDisable as Unity calls them), finds, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_Active = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool dontDestroyOnLoad;
		public int layer;
		/// <summary>
		/// Any string is accepted as the tag here, while Unity throws when the tag is not defined
		/// in the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register) {
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			if (register) { World.gameObjects.Add(this); World.components.Add(m_Transform); }
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy {
			get {
				for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false;
				return true;
			}
		}
		// Prefabs are assets: never in the scene, no messages, not found; the host makes them with Engine.CreatePrefab.
		internal bool IsAsset { get { return m_Transform.root.m_GameObject.isAsset; } }
		internal bool Live { get { return !destroyed && !IsAsset && activeInHierarchy; } }

		public void SetActive(bool value) {
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			bool now = activeInHierarchy;
			if (IsAsset || was == now) return;
			if (now) World.Activate(this); else World.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) return m_Transform.ReplaceWith(new RectTransform());
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			if (type.Assembly != typeof(Object).Assembly) Cloner.FillSerialized(c);
			components.Add(c);
			World.components.Add(c);
			if (Live) World.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			Collect(m_Transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> list) {
			var go = t.m_GameObject;
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (var child in t.m_Children) Collect(child, includeInactive, list);
		}
		public T GetComponentInParent<T>() {
			for (var t = m_Transform; t != null; t = t.m_Parent) {
				if (!t.m_GameObject.activeInHierarchy) continue;
				var c = t.m_GameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>
		/// A name containing '/' is compared as a whole name here, while Unity reads it as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			return World.gameObjects.FirstOrDefault(g => g.name == name && g.Live);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!Live) return;
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Messages.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!Live) return;
			bool received = false;
			foreach (var c in GetComponentsInChildren<MonoBehaviour>()) received |= Messages.Call(c, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}
}
