using System;
using UnityEngine;

/// <summary>
/// One phase of BackgroundManager's rotation: Type picks which of the angle fields applies for
/// Duration seconds; the curves are sampled over 0..1 of the phase and scaled by their amplitude.
/// </summary>
[Serializable]
public class BackgroundRotationPhase {
	public BackgroundRotationType Type;
	public Sprite Image;
	public Color Color;
	public float Duration;
	public float FixedAngle;
	public float ConstantVelocity;
	public AnimationCurve AngleCurve;
	public float AngleCurveAmplitude;
	public AnimationCurve VelocityCurve;
	public float VelocityCurveAmplitude;
}
