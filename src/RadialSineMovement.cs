/*
 * Each frame places the object on a circle around Center whose radius bounces between RadiusBase
 * and RadiusBase + RadiusAmplitude. AnglePeriod is laps per second, and RadiusPeriod is bounces
 * per second, because the absolute sine repeats every 180 degrees.
 */
using UnityEngine;

public class RadialSineMovement : MonoBehaviour {

	private float _timeElapsed;

	[Header("Timing")]
	public float InitialDelay = 0f;

	[Header("Positioning")]
	public Vector3 Center = Vector3.zero;

	[Header("Explicit Controls")]
	public bool IsGoingClockwise = false;
	public float RadiusAngleOffset = 0f;
	public float AngleOffset = 0f;

	[Header("Simple Controls")]
	public bool IsUsingSimpleControls = false;

	public float RadiusBase = 10f;

	public float RadiusAmplitude = 1f;
	public float RadiusPeriod = 1f;
	public float AnglePeriod = 1f;

	public float SecondsForCircle = 5f;
	public float HopsPerCircle = 5f;

	void Update () {
		if (IsUsingSimpleControls) {
			if (Mathf.Abs(SecondsForCircle) < 1e-06f) {
				SecondsForCircle = 1f;
			}
			// Simple controls derive both periods: 5 s per circle with 5 hops gives AnglePeriod
			// 0.2 and RadiusPeriod 1, which is one bounce per second and five per lap. A near-zero
			// SecondsForCircle is reset to 1 before the division.
			AnglePeriod = 1f / SecondsForCircle;
			RadiusPeriod = HopsPerCircle * AnglePeriod;
		}

		_timeElapsed += Time.deltaTime;

		float radiusAngle = Mathf.Deg2Rad * (180 * _timeElapsed * RadiusPeriod + RadiusAngleOffset);
		float radius = RadiusBase + RadiusAmplitude * Mathf.Abs(Mathf.Sin(radiusAngle));

		float angle = Mathf.Deg2Rad * (360 * _timeElapsed * AnglePeriod * (IsGoingClockwise ? -1 : 1) + AngleOffset);

		Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius;

		transform.position = Center + direction;
	}
}
