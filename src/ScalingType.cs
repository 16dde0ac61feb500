/// <summary>
/// Scaling given as a value or an increase rate, each fixed or curve-driven.
/// </summary>
public enum ScalingType {
	FixedValue,
	FixedIncreaseRate,
	CurveValue,
	CurveIncreaseRate
}
