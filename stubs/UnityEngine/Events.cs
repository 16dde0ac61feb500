// Engine stand-in: Unity's UnityEvent and UnityAction (UnityEngine.Events): listeners added at run time, called by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Listeners added at run time are not copied by Instantiate, as in Unity.
	[Serializable]
	public abstract class UnityEventBase<TAction> where TAction : Delegate {
		[NonSerialized] List<TAction> m_Calls;

		public void AddListener(TAction call) => (m_Calls ??= new List<TAction>()).Add(call);
		// A copy of the list, so listeners may add or remove listeners while being called.
		protected TAction[] Calls => m_Calls == null ? new TAction[0] : m_Calls.ToArray();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction> {
		public void Invoke() { foreach (var c in Calls) c(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> {
		public void Invoke(T0 arg0) { foreach (var c in Calls) c(arg0); }
	}
}
