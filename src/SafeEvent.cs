/*
 * Wraps a parameterless Action event with a HashSet copy of its listeners, so each delegate is
 * subscribed at most once and removing an unknown delegate is ignored. The set also supplies the
 * listener count and membership checks. Invoke does nothing when no one is subscribed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SafeEvent {
	
	public const bool IsWritingSpawningMessages = false;
	
	private event Action _onEvent;
	
	private HashSet<Action> _listeners = new HashSet<Action>();
	
	private const string WarningMessage_ListenerExists = "Prevented adding duplicate listener.";
	private const string WarningMessage_ListenerDoesNotExist = "Prevented removing non-existant listener.";
	private const string WarningMessage_EmptyEventInvoke = "No events subscribed to invoke event.";
	
	public int GetListenerCount () {
		return _listeners.Count;
	}

	public bool HasListener (Action listener) {
		return _listeners.Contains(listener);
	}
	
	public void AddListener (Action listener) {
		// Delegates compare by target and method, so adding the same method on the same object
		// twice is refused. Two different lambda expressions count as separate listeners.
		if (!_listeners.Contains(listener)) {
			_onEvent += listener;
			_listeners.Add(listener);
		}
	}
	
	public void RemoveListener(Action listener) {
		if (_listeners.Contains (listener)) {
			_onEvent -= listener;
			_listeners.Remove(listener);
		}
	}
	
	public void Invoke() {
		if (_onEvent != null) {
			// Listeners run in the order they were added.
			_onEvent();
		}
	}
	
	public void ClearDelegate() {
		// Clears both together so the event and the set stay in step.
		_onEvent = null;
		_listeners.Clear();
	}
}
