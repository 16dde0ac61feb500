/*
 * Scales a pooled sprite over time according to one ScalingPhase: a fixed size, a linear growth, a
 * curve-driven size or a curve-driven growth. Awake records the prefab's scale. Each spawn
 * restores that scale and starts the coroutine by name, and despawning stops it by the same name,
 * so a reused bullet never carries over an old scale.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScalingPhase
{
	public ScalingType Type;
	public float FixedValue;
	public float FixedIncreaseRate;
	public AnimationCurve CurveValue;
	public AnimationCurve CurveIncreaseRate;
	public float CurveValueAmplitude = 360;
	public float CurveIncreaseRateAmplitude = 1.0f;
	public float Duration = 10.0f;
}

public class BulletScaling : MonoBehaviour
{
	public ScalingPhase ScalingPhase;
	public SpriteRenderer SpriteRenderer;

	private Vector3 _initialScaleValue = Vector3.one;

	private void Awake()
	{
		_initialScaleValue = transform.localScale;
	}

	private void OnSpawned()
	{
		transform.localScale = _initialScaleValue;

		// The coroutine is started by its string name because the string form of StopCoroutine in
		// OnDespawned can only stop coroutines started this way.
		StartCoroutine("ScalingCoroutine");
	}

	private void OnDespawned()
	{
		StopCoroutine("ScalingCoroutine");
	}

	private IEnumerator ScalingCoroutine()
	{
		switch (ScalingPhase.Type)
		{
			case ScalingType.FixedValue:
				// Replaces the scale outright, ignoring the starting scale, then holds it for
				// Duration before the coroutine ends.
				transform.localScale = Vector3.one * ScalingPhase.FixedValue;
				yield return new WaitForSeconds(ScalingPhase.Duration);
				break;
			case ScalingType.FixedIncreaseRate:
				float fixedRateTime = 0;
				var initialScale = transform.localScale;

				while (fixedRateTime < ScalingPhase.Duration)
				{
					// Grows linearly from the starting scale; a rate of 0.5 adds 1 to each axis
					// after 2 seconds. A Duration of zero or less skips the loop, leaving the
					// starting scale.
					transform.localScale = initialScale + Vector3.one * ScalingPhase.FixedIncreaseRate * fixedRateTime;
					fixedRateTime += Time.deltaTime;
					yield return null;
				}
				// The loop exits with fixedRateTime just past Duration without applying it, so the exact
				// end scale is set here.
				transform.localScale = initialScale + Vector3.one * ScalingPhase.FixedIncreaseRate * ScalingPhase.Duration;
				break;
			case ScalingType.CurveValue:
				float curveValueTime = 0;
				while (curveValueTime < ScalingPhase.Duration)
				{
					// The curve is sampled on time normalised to 0..1 and multiplied by the
					// amplitude, and the result replaces the scale rather than adding to it.
					transform.localScale = Vector3.one * ScalingPhase.CurveValueAmplitude * ScalingPhase.CurveValue.Evaluate(curveValueTime/ScalingPhase.Duration);
					curveValueTime += Time.deltaTime;
					yield return null;
				}

				transform.localScale = Vector3.one * ScalingPhase.CurveValue.Evaluate(1.0f) * ScalingPhase.CurveValueAmplitude;
				break;
			case ScalingType.CurveIncreaseRate:
				float curveRateTime = 0;
				initialScale = transform.localScale;

				while (curveRateTime < ScalingPhase.Duration)
				{
					// The curve value times the amplitude times Duration is added to the starting
					// scale; unlike the other timed cases, no exact end value is set after the
					// loop.
					transform.localScale = initialScale + Vector3.one * ScalingPhase.CurveIncreaseRateAmplitude * ScalingPhase.CurveIncreaseRate.Evaluate(curveRateTime/ScalingPhase.Duration) * ScalingPhase.Duration;
					curveRateTime += Time.deltaTime;
					yield return null;
				}
				break;
		}
	}
}
