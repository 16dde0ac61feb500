// Replacement for GoKit (tween library): Go, the list of running tweens, advanced each frame by a hidden runner component.
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType { Linear, QuadInOut }
public enum GoLoopType { RestartFromBeginning, PingPong }
public enum GoUpdateType { Update, TimeScaleIndependentUpdate }

public static class Go {
	static GoRunner _runner;
	static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config) {
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween) {
		// First use, or the runner was destroyed (engine reset, Unity null rule): a new runner, old tweens dropped.
		if (_runner == null) {
			_tweens.Clear();
			var go = new GameObject("GoKit");
			Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<GoRunner>();
		}
		if (!tween.isDestroyed && !_tweens.Contains(tween)) _tweens.Add(tween);
	}

	public static void removeTween(AbstractGoTween tween) {
		_tweens.Remove(tween);
	}

	internal static void update() {
		foreach (var tween in _tweens.ToArray())
			if (_tweens.Contains(tween)) tween.tick(Time.deltaTime, Time.unscaledDeltaTime);
	}
}

class GoRunner : MonoBehaviour {
	void Update() {
		Go.update();
	}
}
