/*
 * Maps a blink value onto the inner radius of a circle mesh: setting BlinkAmount lerps from
 * EndBlinkVector at 0 toward StartBlinkVector at 1 and pushes the result into the mesh. Amount 0
 * is treated as open, as Start sets it. CustomBlink tweens this property by name with GoKit,
 * independent of time scale. Blink instead restarts a separate tween component.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(GoTweenSimpleFloatProperty))]
public class EyeBlink : MonoBehaviour
{
	public Material BlinkMaterial;
	public float BlinkStartValue;

	[SerializeField] private float _blinkAmount;

	public float BlinkAmount
	{
		get
		{
			return _blinkAmount;
		}
		set
		{
			_blinkAmount = value;

			// The mapping is inverted; with Start 36 and End 0, an amount of 0.25 gives a radius
			// of 9.
			MyCircleMeshGenerator.UpdateInnerRadius(Mathf.Lerp(StartBlinkVector, EndBlinkVector, 1.0f - _blinkAmount));
		}
	}

	public CircleMeshGenerator MyCircleMeshGenerator;

	public float EndBlinkVector;
	public GoTweenSimpleFloatProperty TweenPropertyBlink;
	
	private float BlinkShaderSafeOffset = 0.05f;

	public float BlinkEndValue = 1.0f;
	public float StartBlinkVector = 36;

	public bool IsBlinkOneSided = true;

	public AbstractGoTween CustomBlinkTween;

	[Header("Custom Blink")]
	public float Duration = 1.0f;
	public GoEaseType EaseType = GoEaseType.QuadInOut;

	public void ResetBlinkAmount(bool isOpen)
	{
		BlinkAmount = isOpen ? 0 : 1;
	}

	public void CustomBlink(bool shouldOpen, Action onBlinkComplete = null, float delay = 0, float durationOverride = -1)
	{
		// Only one custom blink tween runs at a time, because any previous one is destroyed before
		// the new one is made.
		if (CustomBlinkTween != null)
		{
			CustomBlinkTween.destroy();
		}

		// Jumps to the opposite end first, so the tween always covers the full range.
		BlinkAmount = shouldOpen ? 1 : 0;

			var config = new GoTweenConfig();
			config.delay = delay;
			config.easeType = EaseType;
			config.iterations = 1;
			// The tween updates without regard to time scale, so a blink still plays while the
			// game is paused.
			config.propertyUpdateType = GoUpdateType.TimeScaleIndependentUpdate;
			// The tween drives the BlinkAmount property by name, so its setter runs every step and
			// updates the mesh.
			config.floatProp("BlinkAmount", shouldOpen ? 0 : 1);
			float duration = Duration;

			// A durationOverride of zero or less keeps the configured Duration.
			if (durationOverride > 0)
			{
				duration = durationOverride;
			}

			if (onBlinkComplete == null)
			{
				CustomBlinkTween = new GoTween(this, duration, config);
			}
			else
			{
				CustomBlinkTween = new GoTween(this, duration, config, (AbstractGoTween a) => onBlinkComplete());
			}

			Go.addTween(CustomBlinkTween);
	}

	public void Blink()
	{
		// This writes the backing field directly, so the mesh keeps its old radius until the tween
		// first sets the property.
		_blinkAmount = BlinkStartValue;

		if (TweenPropertyBlink.MyTween != null)
		{
			Go.removeTween(TweenPropertyBlink.MyTween);
		}
		TweenPropertyBlink.StartTween();
	}

	private void Start()
	{
		ResetBlinkAmount(true);
	}
}
