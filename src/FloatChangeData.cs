/*
 * Produces a float for a given time from one of five modes, then either replaces the caller's
 * start value with it or adds it on. GetValue is meant for repeated calls with rising time,
 * because FixedChange uses the gap since the previous call, which is stored in _lastTime; Reset
 * clears that gap before time restarts. GetValueChange computes the total from time alone and
 * leaves _lastTime untouched. Both methods force a Duration below 0.001 to 1 and keep that change
 * in the field.
 */
using UnityEngine;
using Instantiating;

/// <summary>
/// Helper class to implement Float value change.
/// </summary>
[System.Serializable]
public class FloatChangeData
{
    public enum FloatChangeTimeType
    {
        FixedValue,
        FixedChange,
        RangeChange,
        CurveValue,
        CurveChange
    }

    public enum FloatChangeAffectionType
    {
        Replace,
        Additive
    }

    public FloatChangeAffectionType Affection = FloatChangeAffectionType.Replace;

    public FloatChangeTimeType Type;
    public float FixedValue = 1f;

    public float FixedChange = 0f;

    public float StartValue;
    public float EndValue = 1f;

    public AnimationCurve CurveValue;
    public float CurveValueAmplitude = 360f;

    public float CurveChangeAmplitude = 1f;
    public AnimationCurve CurveChange;

    public float Duration = 10f;

    /// <summary>
    /// Scratch results shared by both methods; GetValue resets both first, while GetValueChange
    /// only writes newValue.
    /// </summary>
    private float value = 0f;
    private float newValue = 0f;
    private float _lastTime;

    public void Reset()
    {
        _lastTime = 0f;
    }

    public float GetValue(float time, float startValue)
    {
        if(Duration < .001f)
            Duration = 1f;
        value = 0f;
        newValue = startValue;
        switch (Type)
        {
            case FloatChangeTimeType.FixedValue:
                value = FixedValue;
                break;
            case FloatChangeTimeType.FixedChange:
                // Rate times the time since the last call. With FixedChange 2 and calls at 0.5 and
                // 0.75 seconds after Reset, the calls yield 1.0 and then 0.5, so Additive mode
                // accumulates a constant rate.
                value = FixedChange * (time-_lastTime);
                break;
            case FloatChangeTimeType.RangeChange:
                // Eases over Duration, so EndValue is reached at time Duration.
                value = Mathf.SmoothStep(StartValue, EndValue, time / Duration);
                break;
            case FloatChangeTimeType.CurveValue:
                // The curve is sampled on normalised time clamped to 0..1. With Duration 10 and
                // time 5 the result is 360 times the curve at 0.5, and it holds the curve's end
                // value after Duration.
                value = CurveValueAmplitude * CurveValue.Evaluate(Mathf.Clamp(time / Duration, 0f, 1f));
                break;
            case FloatChangeTimeType.CurveChange:
                value = CurveChangeAmplitude * CurveChange.Evaluate(Mathf.Clamp(time / Duration, 0f, 1f));
                break;
            default:
                break;
        }
        switch (Affection)
        {
            case FloatChangeAffectionType.Replace:
                newValue = value;
                break;
            case FloatChangeAffectionType.Additive:
                newValue = startValue + value;
                break;
            default:
                break;
        }

        _lastTime = time;
        return newValue;
    }

    /// <summary>
    /// Calculates the value with aprox integration. This is much slower than GetValue!
    /// </summary>
    /// <returns>The value.</returns>
    /// <param name="startValue">Start value.</param>
    /// <param name="time">Time.</param>
    public float GetValueChange(float startValue, float time, int integrationStepsPerSecond = 30)
    {
        if(Duration < .001)
            Duration = 1f;
        float v = 0f;
        switch (Type)
        {
            case FloatChangeTimeType.FixedValue:
                v = FixedValue;
                break;
            case FloatChangeTimeType.FixedChange:
                // Here FixedChange is a total over time rather than a step: time 3 and FixedChange
                // 2 give 6.
                v = time * FixedChange;
                break;
            case FloatChangeTimeType.RangeChange:
                // Range mode returns EndValue at any time.
                v = EndValue;
                break;
            case FloatChangeTimeType.CurveValue:
                v = CurveValueAmplitude * CurveValue.Evaluate(Mathf.Clamp(time / Duration, 0f, 1f));
                break;
            case FloatChangeTimeType.CurveChange:
                switch (Affection)
                {
                    case FloatChangeAffectionType.Additive:
                        // Samples the curve steps times at i/maxSteps and sums the samples before
                        // scaling. At 30 steps per second, time 1 and Duration 10, that is 30
                        // samples from 0 to 29/300, and the loop grows with time.
                        int steps = Mathf.CeilToInt(integrationStepsPerSecond * time);
                        int maxSteps = Mathf.CeilToInt(integrationStepsPerSecond * Duration);

                        for (int i = 0; i < steps; i++)
                            v += CurveChange.Evaluate(Mathf.Clamp((float)i / (float)maxSteps, 0f, 1f));
                        v *= CurveChangeAmplitude;
                        break;
                    case FloatChangeAffectionType.Replace:
                        v = CurveChangeAmplitude * CurveChange.Evaluate(Mathf.Clamp(time / Duration, 0f, 1f));
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        switch (Affection)
        {
            case FloatChangeAffectionType.Replace:
                newValue = v;
                break;
            case FloatChangeAffectionType.Additive:
                newValue = startValue + v;
                break;
            default:
                break;
        }

        return newValue;
    }
}
