// Replacement for GoKit (tween library): AbstractGoTween (delay, iterations, loop, play/pause/rewind/destroy), GoTween and GoTweenChain.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTween {
	protected float delay, duration; // duration: one iteration
	protected int iterations = 1; // below 0: forever
	protected GoLoopType loopType;
	protected GoUpdateType updateType;
	Action<AbstractGoTween> _onComplete;
	float _time; // place on the timeline: the delay, then the iterations
	bool _paused, _done;
	internal bool isDestroyed;

	internal float total { get { return iterations < 0 ? float.PositiveInfinity : delay + duration * iterations; } }

	public void play() {
		_paused = false;
		Go.addTween(this);
	}

	public void pause() {
		_paused = true;
	}

	public void rewind(bool skipDelay) {
		goTo(skipDelay ? delay : 0f);
	}

	public void destroy() {
		isDestroyed = true;
		Go.removeTween(this);
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) {
		_onComplete = onComplete;
	}

	internal virtual bool targetGone { get { return false; } }

	internal void tick(float deltaTime, float unscaledDeltaTime) {
		if (_paused) return;
		if (targetGone) { destroy(); return; }
		float t = Math.Min(_time + (updateType == GoUpdateType.TimeScaleIndependentUpdate ? unscaledDeltaTime : deltaTime), total);
		if (t >= total) Go.removeTween(this);
		goTo(t);
	}

	// Moves to time t, applying every iteration passed on the way; the end of the last one calls onComplete.
	internal void goTo(float t) {
		float before = _time - delay, now = t - delay;
		_time = t;
		if (now >= 0f || before >= 0f) walk(Math.Max(before, 0f), Math.Max(now, 0f));
		bool wasDone = _done;
		_done = t >= total;
		if (_done && !wasDone && _onComplete != null) _onComplete(this);
	}

	void walk(float from, float to) {
		int dir = to >= from ? 1 : -1, i = iterationAt(from, dir), last = iterationAt(to, dir);
		while (i != last) {
			float edge = (dir > 0 ? i + 1 : i) * duration;
			moveInIteration(i, from, edge);
			i += dir;
			from = edge;
			if (loopType == GoLoopType.RestartFromBeginning) restart(dir > 0);
		}
		moveInIteration(i, from, to);
	}

	int iterationAt(float t, int dir) {
		if (!(duration > 0f) || float.IsInfinity(duration)) return 0;
		int i = (int)Math.Floor(t / duration);
		if (dir < 0 && i > 0 && t <= i * duration) i--; // walking back, an edge belongs to the iteration before it
		if (iterations >= 0) i = Math.Min(i, iterations - 1);
		return Math.Max(i, 0);
	}

	void moveInIteration(int i, float from, float to) {
		float start = i == 0 ? 0f : i * duration;
		from = Math.Max(0f, Math.Min(from - start, duration));
		to = Math.Max(0f, Math.Min(to - start, duration));
		if (loopType == GoLoopType.PingPong && i % 2 == 1) { from = duration - from; to = duration - to; }
		move(from, to);
	}

	// Applies the state at time 'to' of one iteration, coming from 'from'.
	protected abstract void move(float from, float to);

	// A restart loop begins a new iteration (or, walking back, re-enters the previous one at its end).
	protected virtual void restart(bool forward) { }
}

public class GoTween : AbstractGoTween {
	readonly object _target;
	readonly GoEaseType _ease;
	readonly bool _isFrom;
	readonly List<GoTweenProperty> _properties = new List<GoTweenProperty>();
	bool _prepared;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null) {
		_target = target;
		this.duration = duration;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		updateType = config.propertyUpdateType;
		_ease = config.easeType;
		_isFrom = config.isFrom;
		foreach (var property in config.properties) _properties.Add(property.copy());
		setOnCompleteHandler(onComplete ?? config.onCompleteHandler);
	}

	internal override bool targetGone { get { return _target is UnityEngine.Object o && o == null; } }

	protected override void move(float from, float to) {
		if (targetGone) return;
		if (!_prepared) { // start values are read when the tween first runs
			_prepared = true;
			foreach (var property in _properties) property.prepare(_target, _isFrom);
		}
		float x = duration > 0f ? to / duration : 1f;
		if (_ease == GoEaseType.QuadInOut) x = x < 0.5f ? 2f * x * x : 1f - 2f * (1f - x) * (1f - x);
		foreach (var property in _properties) property.set(_target, x);
	}
}

public class GoTweenChain : AbstractGoTween {
	readonly List<AbstractGoTween> _items = new List<AbstractGoTween>();
	readonly List<float> _starts = new List<float>();

	public GoTweenChain() { }

	public GoTweenChain(GoTweenCollectionConfig config) {
		iterations = config.iterations;
		loopType = config.loopType;
	}

	public void append(AbstractGoTween tween) {
		_starts.Add(duration);
		_items.Add(tween);
		duration += tween.total;
	}

	public void appendDelay(float seconds) {
		append(new GoTween(null, seconds, new GoTweenConfig()));
	}

	// Only the items the time passes through move: in order going forward, in reverse going back.
	protected override void move(float from, float to) {
		if (to >= from) {
			for (int i = 0; i < _items.Count && _starts[i] <= to; i++)
				if (_starts[i] + _items[i].total >= from) _items[i].goTo(itemTime(i, to));
		} else {
			for (int i = _items.Count - 1; i >= 0 && _starts[i] + _items[i].total >= to; i--)
				if (_starts[i] <= from) _items[i].goTo(itemTime(i, to));
		}
	}

	float itemTime(int i, float t) {
		return Math.Max(0f, Math.Min(t - _starts[i], _items[i].total));
	}

	protected override void restart(bool forward) {
		if (forward) for (int i = _items.Count - 1; i >= 0; i--) _items[i].goTo(0f);
		else for (int i = 0; i < _items.Count; i++) _items[i].goTo(_items[i].total);
	}
}
