/*
 * One-argument guarded event. A HashSet of Action<T> listeners refuses duplicates and unknown
 * removals, logging a warning for each, and IsEmpty is read from its count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SafeEvent<T> {
	
	private event Action<T> _onEvent;
	
	private HashSet<Action<T>> _listeners = new HashSet<Action<T>>();
	
	private const string WarningMessage_ListenerExists = "Prevented adding duplicate listener.";
	private const string WarningMessage_ListenerDoesNotExist = "Prevented removing non-existant listener.";
	private const string WarningMessage_EmptyEventInvoke = "No events subscribed to invoke event.";
	
	public int GetListenerCount () {
		return _listeners.Count;
	}

	public bool IsEmpty() {
		return GetListenerCount() == 0;
	}
	
	public void AddListener (Action<T> listener) {
		if (!_listeners.Contains(listener)) {
			_onEvent += listener;
			_listeners.Add(listener);
		}
		else {
			Debug.LogWarning(WarningMessage_ListenerExists);
		}
	}
	
	public void RemoveListener(Action<T> listener) {
		if (_listeners.Contains (listener)) {
			_onEvent -= listener;
			_listeners.Remove(listener);
		}
		else {
			// The event is left untouched when the listener was never added.
			Debug.LogWarning(WarningMessage_ListenerDoesNotExist);
		}
	}
	
	public void Invoke(T parameter) {
		// Fires only when the delegate is set and the set is non-empty. AddListener and
		// RemoveListener change both together.
		if (_onEvent != null && !IsEmpty()) {
			_onEvent(parameter);
		}
	}
	
	public void ClearDelegate() {
		// Resets the event and the set together so the two cannot drift apart.
		_onEvent = null;
		_listeners.Clear();
	}
}
