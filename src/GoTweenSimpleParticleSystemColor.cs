/*
 * Tweens a particle system's start colour through ParticleSystemColor, whose setter writes each
 * value to startColor. StartTween and StartTweenReversed destroy any existing tween and assign a
 * starting colour through the property, so it applies at once. They then register a colour tween
 * on this component. ResetTween restores the colour that StartTween assigns. For example, with
 * IsTo set, From red and To blue, StartTween goes red to blue and StartTweenReversed goes blue to
 * red.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ParticleSystem))]
public class GoTweenSimpleParticleSystemColor : GoTweenBaseBehaviour
{
	public GoTweenExtendedDataColor ColorData;

	[Header("Affected ParticleSystem")]
	public ParticleSystem MyParticleSystem;

	private Color _particleSystemColor;

	protected override void Awake()
	{
		if (MyParticleSystem == null)
		{
			MyParticleSystem = GetComponent<ParticleSystem>();

			if (MyParticleSystem == null)
			{
				Debug.LogError("No particle system found on game object!", gameObject);
			}
		}

		base.Awake();
	}

	private void SetParticleSystemColor(Color color)
	{
		MyParticleSystem.startColor = color;
	}

	public Color ParticleSystemColor
	{
		get
		{
			return _particleSystemColor;
		}
		set
		{
			_particleSystemColor = value;
			SetParticleSystemColor(_particleSystemColor);
		}
	}

	public void StartTweenReversed(Action<AbstractGoTween> onCompleted = null)
	{
		if (MyTween != null)
		{
			MyTween.destroy();
		}

		GoTweenConfig config = ColorData.SetupConfig();

		// With IsTo set, the reversed run starts at To and tweens to From, mirroring StartTween.
		if (ColorData.IsTo)
		{
			ParticleSystemColor = ColorData.To;
			config.colorProp("ParticleSystemColor", ColorData.From, ColorData.IsRelative);
		}
		else
		{
			// In from mode the colour is set to From and the from-tween is given To, swapping the
			// ends StartTween uses.
			config.setIsFrom();

			ParticleSystemColor = ColorData.From;
			config.colorProp("ParticleSystemColor", ColorData.To, ColorData.IsRelative);
		}

		MyTween = new GoTween(this, ColorData.Duration, config, onCompleted);
		Go.addTween(MyTween);
	}

	public override void StartTween(Action<AbstractGoTween> onCompleted = null)
	{
		if (MyTween != null)
		{
			MyTween.destroy();
		}

		GoTweenConfig config = ColorData.SetupConfig();

		if (ColorData.IsTo)
		{
			ParticleSystemColor = ColorData.From;
			config.colorProp("ParticleSystemColor", ColorData.To, ColorData.IsRelative);
		}
		else
		{
			config.setIsFrom();

			ParticleSystemColor = ColorData.To;
			config.colorProp("ParticleSystemColor", ColorData.From, ColorData.IsRelative);
		}

		MyTween = new GoTween(this, ColorData.Duration, config, onCompleted);
		Go.addTween(MyTween);
	}

	public override void ResetTween()
	{
		// Each branch assigns the same colour that StartTween assigns before its tween begins.
		if (ColorData.IsTo)
		{
			ParticleSystemColor = ColorData.From;
		}
		else
		{
			ParticleSystemColor = ColorData.To;
		}
	}
}
