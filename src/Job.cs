using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that runs on its own runner, a hidden object kept across scene loads, so it goes on
/// after the object that made it is gone. Make starts it at once; OnJobCompleted(killed) is raised
/// once when it ends.
/// </summary>
public class Job {
	public event Action<bool> OnJobCompleted;

	private static JobRunner _runner;
	private bool _isKilled;
	private bool _isDone;

	public static Job Make(IEnumerator coroutine) {
		Job job = new Job();
		Runner.StartCoroutine(job.Run(coroutine, true));
		return job;
	}

	public void Kill() {
		if (_isDone || _isKilled)
			return;
		_isKilled = true;
		// Reported on the next frame, so callers may kill the jobs of a list that the handlers edit.
		Runner.StartCoroutine(ReportKilled());
	}

	// A destroyed runner compares equal to null (the world was cleared), so a new one is made.
	private static JobRunner Runner {
		get {
			if (_runner == null) {
				GameObject runnerObject = new GameObject("JobRunner");
				UnityEngine.Object.DontDestroyOnLoad(runnerObject);
				_runner = runnerObject.AddComponent<JobRunner>();
			}
			return _runner;
		}
	}

	// The runner drives the yields as for any coroutine; nested enumerators are wrapped too, so a
	// kill stops them at their next step.
	private IEnumerator Run(IEnumerator coroutine, bool isOuter) {
		while (!_isKilled && coroutine.MoveNext()) {
			IEnumerator nested = coroutine.Current as IEnumerator;
			yield return nested != null ? Run(nested, false) : coroutine.Current;
		}
		if (isOuter && !_isKilled)
			Complete(false);
	}

	private IEnumerator ReportKilled() {
		yield return null;
		Complete(true);
	}

	private void Complete(bool killed) {
		if (_isDone)
			return;
		_isDone = true;
		if (OnJobCompleted != null)
			OnJobCompleted(killed);
	}
}
