/*
 * Tweens a float property, named in FloatData, on FloatData.Target rather than on this component.
 * If there is no target it logs a warning and returns, leaving any existing tween running.
 */
using UnityEngine;
using System;

public class GoTweenSimpleFloatProperty : GoTweenBaseBehaviour
{
	public GoTweenExtendedDataFloatProperty FloatData;

	public override void StartTween(Action<AbstractGoTween> onCompleted = null)
	{
		if (FloatData.Target == null)
		{
			Debug.LogWarning("PropertyScript is null");
			return;
		}

		if (MyTween != null)
		{
			MyTween.destroy();
		}

		GoTweenConfig config = FloatData.SetupConfig();

		if (FloatData.IsTo)
		{
			config.floatProp(FloatData.PropertyName, FloatData.To, FloatData.IsRelative);
		}
		else
		{
			// In from mode the tween is given From as its other end, not To.
			config.setIsFrom();
			config.floatProp(FloatData.PropertyName, FloatData.From, FloatData.IsRelative);
		}

		MyTween = new GoTween(FloatData.Target, FloatData.Duration, config, onCompleted);
		Go.addTween(MyTween);
	}
}
