/*
 * Two-argument form of the same guarded event. A HashSet mirrors the Action<T1, T2> subscriptions,
 * so a duplicate is refused with a logged warning and an unknown removal is skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SafeEvent<T1, T2> {
	
	private event Action<T1, T2> _onEvent;
	
	private HashSet<Action<T1, T2>> _listeners = new HashSet<Action<T1, T2>>();
	
	private const string WarningMessage_ListenerExists = "Prevented adding duplicate listener.";
	private const string WarningMessage_ListenerDoesNotExist = "Prevented removing non-existant listener.";
	private const string WarningMessage_EmptyEventInvoke = "No events subscribed to invoke event.";
	
	public int GetListenerCount () {
		return _listeners.Count;
	}
	
	public void AddListener (Action<T1, T2> listener) {
		if (!_listeners.Contains(listener)) {
			_onEvent += listener;
			_listeners.Add(listener);
		}
		else {
			// The duplicate is not added, so the listener still fires once per Invoke.
			Debug.LogWarning(WarningMessage_ListenerExists);
		}
	}
	
	public void RemoveListener(Action<T1, T2> listener) {
		// Unlike AddListener, an unknown listener is ignored here without a warning.
		if (_listeners.Contains (listener)) {
			_onEvent -= listener;
			_listeners.Remove(listener);
		}
	}
	
	public void Invoke(T1 parameter1, T2 parameter2) {
		// With no listeners the event is null, so Invoke does nothing.
		if (_onEvent != null) {
			_onEvent(parameter1, parameter2);
		}
	}
	
	public void ClearDelegate() {
		// Resets the event and the set together so later adds are not refused as duplicates.
		_onEvent = null;
		_listeners.Clear();
	}
}
