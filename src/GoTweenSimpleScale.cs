/*
 * Scales this transform with one tween built from ScaleData and remembers a baseline scale for
 * resets and reverse tweens. Awake stores that baseline, either InitialScaleCustom or the scale at
 * Awake, before the base Awake may start the tween. StartTween goes to ScaleData.To or starts from
 * ScaleData.From. StartTweenReversed uses the baseline in place of both.
 */
using UnityEngine;
using System;

public class GoTweenSimpleScale : GoTweenBaseBehaviour
{
    public GoTweenExtendedDataScale ScaleData;

    /// <summary>
    /// Baseline scale recorded in Awake; it is serialized but hidden from the inspector.
    /// </summary>
    [HideInInspector] public Vector3 _initialScale;

    public bool UseCustomInitialScale = false;
    public Vector3 InitialScaleCustom = Vector3.one;


    protected override void Awake()
    {
        // The baseline is read before base.Awake, which may start the tween.
        if (UseCustomInitialScale) {
            _initialScale = InitialScaleCustom;
        } else {
            _initialScale = transform.localScale;
        }

        base.Awake();
    }


    public override void ResetTween()
    {
        // Snaps back to the baseline without a tween. For example, after growing from (1,1,1) to
        // (2,2,2), it returns to (1,1,1) when that was the Awake scale.
        transform.localScale = _initialScale;
    }


    public void StartTweenReversed(System.Action<AbstractGoTween> onCompleted = null)
    {
        // The previous tween is only removed from Go, not destroyed.
        if (MyTween != null)
        {
            Go.removeTween(MyTween);
        }

        GoTweenConfig myConfig = ScaleData.SetupConfig();

        // Both branches use _initialScale; IsTo only decides whether it is the end value or,
        // through setIsFrom, the start value.
        if (ScaleData.IsTo)
        {
            myConfig.scale(_initialScale, ScaleData.IsRelative);
        }
        else
        {
            myConfig.setIsFrom();
            myConfig.scale(_initialScale, ScaleData.IsRelative);
        }

        MyTween = new GoTween(transform, ScaleData.Duration, myConfig, onCompleted);
        Go.addTween(MyTween);
    }


    public override void StartTween(System.Action<AbstractGoTween> onCompleted = null)
    {
        // Removing the old tween from Go keeps it from running alongside the new one.
        if (MyTween != null)
        {
            Go.removeTween(MyTween);
        }

        GoTweenConfig myConfig = ScaleData.SetupConfig();

        if (ScaleData.IsTo)
        {
            
            myConfig.scale(ScaleData.To, ScaleData.IsRelative);

        }
        else
        {
            myConfig.setIsFrom();
            // setIsFrom makes ScaleData.From the starting scale rather than the end.
            myConfig.scale(ScaleData.From, ScaleData.IsRelative);
        }

        MyTween = new GoTween(transform, ScaleData.Duration, myConfig, onCompleted);
        Go.addTween(MyTween);
    }


    public void StartTweenForward(System.Action<AbstractGoTween> onCompleted = null)
    {
        // Only a forward helper sets IsTo here; StartTweenReversed leaves IsTo unchanged.
        ScaleData.IsTo = true;
        StartTween(onCompleted);
    }

}
