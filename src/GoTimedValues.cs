using UnityEngine;
using System;

[Serializable]
public abstract class GoTimedValue<T>
{
    public T Value;
    public float Delay;
    public float InTime = 1f;
    public GoEaseType EaseType;

    /// <summary>
    /// When false the tween is skipped, but the chain still adds the Delay.
    /// </summary>
    public bool IsChanging = true;

    public abstract GoTween GetTween(object objectToTween, string propertyName);
}

[Serializable]
public class GoTimedValueFloat : GoTimedValue<float>
{
    /// <summary>
    /// Inherited Method
    /// Gets the tween for given object and his given property.
    /// </summary>
    /// <returns>The GoTween.</returns>
    /// <param name="objectToTween">Object to tween.</param>
    /// <param name="propertyName">Property name.</param>
    public override GoTween GetTween(object objectToTween, string propertyName)
    {
        var config = new GoTweenConfig();
        // propertyName must name a float property of objectToTween.
        config.floatProp(propertyName, Value);
        config.setEaseType(EaseType);
        // A zero or negative InTime becomes a tiny positive duration, so the tween still lands on
        // Value.
        float duration = InTime < .000001f ? .000001f : InTime;
        return new GoTween(objectToTween, duration, config);
    }
}
