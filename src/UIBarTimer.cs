using UnityEngine;

/// <summary>
/// Counts a level's play time on scaled time and shows it on its bar. OnTimerExpired fires once
/// when CurrentTime reaches TotalTime.
/// </summary>
public class UIBarTimer : MonoBehaviour
{
	public UIBarControl Bar;
	public float TotalTime = 30f;
	public float CurrentTime;

	public SafeEvent OnTimerExpired = new SafeEvent();
	public SafeEvent<float, float> OnTimerChangedValue = new SafeEvent<float, float>();

	private bool _isRunning;

	public void StartTimer()
	{
		CurrentTime = 0f;
		Bar.BarNormalizedValue = 0f;
		_isRunning = true;
	}

	public void StopTimer()
	{
		_isRunning = false;
	}

	void Update()
	{
		// A paused game has no scaled time, so the timer stands still.
		if (!_isRunning || Time.deltaTime <= 0f)
			return;

		float oldTime = CurrentTime;
		CurrentTime = Mathf.Min(CurrentTime + Time.deltaTime, TotalTime);
		Bar.BarNormalizedValue = CurrentTime / TotalTime;
		OnTimerChangedValue.Invoke(oldTime, CurrentTime);

		if (CurrentTime >= TotalTime)
		{
			_isRunning = false;
			OnTimerExpired.Invoke();
		}
	}
}
