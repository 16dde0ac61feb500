/*
 * Colours a renderer from a gradient by tweening SampleTime from 0 to 1. Each write of SampleTime
 * evaluates the gradient at that time and applies the colour. A SpriteRenderer gets the colour
 * directly, and other renderers get it on their shared or per-renderer material. Awake looks for a
 * SpriteRenderer first and falls back to any Renderer.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Renderer))]
public class GoTweenSimpleColorGradient : GoTweenBaseBehaviour
{
	public GoTweenExtendedDataColorGradient ColorGradientData;

	[Header("Affected Renderer")]
	public Renderer MyRenderer;

	private float _sampleTime = 0;

	protected override void Awake()
	{
		if (MyRenderer == null)
		{
			MyRenderer = GetComponent<SpriteRenderer>();

			if (MyRenderer == null)
			{
				MyRenderer = GetComponent<Renderer>();
			}

			if (MyRenderer == null)
			{
				Debug.LogError("No renderer found on game object!", gameObject);
			}
		}

		base.Awake();
	}

	private void SetRendererColor(float time)
	{
		Color color = ColorGradientData.Gradient.Evaluate(time);

		if (MyRenderer is SpriteRenderer)
		{
			SpriteRenderer spriteRenderer = (MyRenderer as SpriteRenderer);
			spriteRenderer.color = color;
		}
		else if (ColorGradientData.IsSharedMaterial)
		{
			// Changing sharedMaterial recolours every renderer that uses that material. The
			// material branch below gives this renderer its own instance.
			MyRenderer.sharedMaterial.color = color;
		}
		else
		{
			MyRenderer.material.color = color;
		}
	}

	public float SampleTime
	{
		get
		{
			return _sampleTime;
		}
		set
		{
			_sampleTime = value;
			SetRendererColor(_sampleTime);
		}
	}

	public override void StartTween(Action<AbstractGoTween> onCompleted = null)
	{
		if (MyTween != null)
		{
			MyTween.destroy();
		}

		GoTweenConfig config = ColorGradientData.SetupConfig();

		// Resetting through the property applies the gradient's start colour at once, before the
		// tween's first update.
		SampleTime = 0;
		// The end value of 1 is absolute, so with linear easing SampleTime is about 0.5 halfway
		// through Duration.
		config.floatProp("SampleTime", 1, false);

		MyTween = new GoTween(this, ColorGradientData.Duration, config, onCompleted);
		Go.addTween(MyTween);
	}
}
