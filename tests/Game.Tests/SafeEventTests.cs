/*
 * Checks SafeEvent with zero, one and two arguments: repeat adds are dropped, removals of absent
 * listeners change nothing, and the variants differ in which of these they warn about.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SafeEventTests : EngineTest {
	int calls;
	void Count() { calls++; }
	void Count(int n) { calls += n; }
	void Count(int n, string s) { calls += n * s.Length; }

	[Fact]
	public void SafeEventCallsEachListenerOnceAndIgnoresRepeatsSilently() {
		var e = new SafeEvent();
		// Invoking with no listeners is harmless and logs nothing.
		e.Invoke();
		// A new delegate of the same method is the same listener.
		e.AddListener(Count);
		// The repeat is dropped silently, so one Invoke counts once.
		e.AddListener(Count);
		Assert.True(e.HasListener(Count));
		e.Invoke();
		Assert.Equal(1, calls);
		e.RemoveListener(Count);
		e.RemoveListener(Count);
		Assert.False(e.HasListener(Count));
		e.Invoke();
		e.AddListener(Count);
		e.ClearDelegate();
		e.Invoke();
		Assert.Equal(1, calls);
		Assert.Empty(Engine.Logs);
	}

	[Fact]
	public void SafeEventOfOneWarnsOnRepeatsAndUnknownRemovals() {
		var e = new SafeEvent<int>();
		e.AddListener(Count);
		e.AddListener(Count);
		Logged(LogType.Warning, "Prevented adding duplicate listener.");
		e.Invoke(3);
		Assert.Equal(3, calls);
		e.RemoveListener(Count);
		// The second removal finds no listener and warns.
		e.RemoveListener(Count);
		Logged(LogType.Warning, "Prevented removing non-existant listener.");
		e.Invoke(3);
		Assert.Equal(3, calls);
	}

	[Fact]
	public void SafeEventOfTwoWarnsOnRepeatsOnly() {
		var e = new SafeEvent<int, string>();
		e.AddListener(Count);
		e.AddListener(Count);
		e.Invoke(2, "abc");
		// One call adds 2 × "abc".Length = 6.
		Assert.Equal(6, calls);
		e.RemoveListener(Count);
		e.RemoveListener(Count);
		e.Invoke(2, "abc");
		Assert.Equal(6, calls);
		// The repeated add is the only warning; the repeated removal stays silent.
		Assert.Equal(new[] { "Prevented adding duplicate listener." }, Engine.Logs.Select(l => l.Message));
	}
}
