/// <summary>
/// Four ways a background's rotation is set: a fixed angle, a constant velocity, or an angle or
/// velocity curve.
/// </summary>
public enum BackgroundRotationType {
	FixedAngle,
	ConstantVelocity,
	AngleCurve,
	VelocityCurve
}
