// Engine stand-in: Unity's Component, Behaviour and MonoBehaviour (coroutines and Invoke by name, on the stand-in's frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Unity's Component also has SendMessage, CompareTag, TryGetComponent and GetComponent(Type);
	/// this stub lacks them and offers only the generic lookups and one BroadcastMessage overload.
	/// </summary>
	public class Component : Object {
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool awoken, started, enabledCalled;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		internal virtual bool IsEnabled { get { return true; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, null, options); }
	}

	public class Behaviour : Component {
		bool m_Enabled = true;
		internal override bool IsEnabled { get { return m_Enabled; } }
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (destroyed || !awoken || !m_GameObject.Live) return;
				if (value) World.Enable(this); else World.Disable(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.Live; } }
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
		[NonSerialized] internal List<Invocation> invokes = new List<Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			var m = Messages.Find(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			return StartCoroutine(routine, methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName) {
			if (!m_GameObject.Live) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine, methodName);
			coroutines.Add(c);
			c.Advance();
			return c;
		}
		/// <summary>
		/// Unity also has StopCoroutine overloads taking the IEnumerator or the Coroutine; here
		/// only coroutines started by name can be stopped singly, the rest only through
		/// StopAllCoroutines.
		/// </summary>
		public void StopCoroutine(string methodName) {
			foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
		}
		public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			invokes.Add(new Invocation { methodName = methodName, at = Time.timeD + time, repeatRate = repeatRate });
			World.invokers.Add(this);
		}
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.methodName == methodName); }

		internal class Invocation {
			public string methodName;
			public double at;
			public float repeatRate;
		}
	}
}
