using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time, each on a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest {
	protected EngineTest() {
		Engine.Reset();
		StandIns.Reset();
		Engine.EchoLogs = false;
	}

	protected static string[] Errors() {
		return Engine.Logs.Where(l => l.Type == LogType.Error || l.Type == LogType.Exception).Select(l => l.Message).ToArray();
	}

	protected static void Logged(LogType type, string message) {
		Assert.Contains(new Engine.LogEntry(type, message), Engine.Logs);
	}

	// An object as a scene holds it: built inactive, so that inspector fields are set before Awake; SetActive(true) wakes it.
	protected static GameObject Inactive(string name = "Test") {
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	protected static T Wake<T>(Action<T> set) where T : Component {
		var go = Inactive(typeof(T).Name);
		var c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) {
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");
	}

	protected static void Near(Color expected, Color actual) {
		Near(new Vector3(expected.r, expected.g, expected.b), new Vector3(actual.r, actual.g, actual.b));
		Assert.Equal(expected.a, actual.a, 3);
	}
}
