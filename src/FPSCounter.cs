using UnityEngine;

/// <summary>
/// Frame rates from unscaled frame times, so pausing (time scale 0) does not change them. Min,
/// Max and Avg cover every frame since this component started counting.
/// </summary>
public class FPSCounter : MonoBehaviour {
	public float FPS;
	public float MinFPS;
	public float MaxFPS;
	public float AvgFPS;

	private int _frameCount;
	private float _totalTime;

	void Update() {
		float deltaTime = Time.unscaledDeltaTime;
		if (deltaTime <= 0f)
			return;
		FPS = 1f / deltaTime;
		_frameCount++;
		_totalTime += deltaTime;
		// Frames per second over the whole time counted, e.g. 3 frames in 0.1 s give 30.
		AvgFPS = _frameCount / _totalTime;
		MinFPS = _frameCount == 1 ? FPS : Mathf.Min(MinFPS, FPS);
		MaxFPS = Mathf.Max(MaxFPS, FPS);
	}
}
