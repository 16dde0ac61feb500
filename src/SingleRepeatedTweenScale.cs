/*
 * Grows the transform's scale step by step through repeated single-iteration GoTween rounds, each
 * aiming ToIncrease past the previous target. Capture records the current scale and ScaleData.To,
 * and ResetTween puts both back and re-arms first-start handling, so Capture must run before
 * ResetTween is useful. StartTween destroys any earlier tween, builds a config from ScaleData and
 * schedules the round. Its completion handler calls StartTween again, so rounds continue until the
 * tween is removed. The delay from SetupConfig applies to the first round only; later rounds use
 * zero or BetweenDelay depending on IsDelayOnlyFirstTime.
 */
using System;
using UnityEngine;

public class SingleRepeatedTweenScale : GoTweenBaseBehaviour
{
    public GoTweenExtendedDataScale ScaleData;

    public float BetweenDelay;

    public Vector3 ToIncrease = new Vector3(0f, 0f, 30f);

    public Vector3 InitialOffset = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// True until the first StartTween after creation or ResetTween; it gates the one-time
    /// InitialOffset and the delay choice.
    /// </summary>
    private bool IsFirstStart = true;

    public bool IsDelayOnlyFirstTime = true;

    // Used so that we reset it back
    private Vector3 InitialSpawnedScale = Vector3.one;

    private Vector3 InitialTo = Vector3.zero;

    public override void Capture()
    {
        base.Capture();

        InitialSpawnedScale = transform.localScale;
        InitialTo = ScaleData.To;
    }

    public override void ResetTween()
    {
        base.ResetTween();

        IsFirstStart = true;

        transform.localScale = InitialSpawnedScale;
        ScaleData.To = InitialTo;
    }

	public override void StartTween(Action<AbstractGoTween> onCompleted = null)
    {
        if (MyTween != null)
        {
            MyTween.destroy();
        }

        GoTweenConfig tweenConfig = ScaleData.SetupConfig();
        tweenConfig.iterations = 1;

        if (IsDelayOnlyFirstTime && !IsFirstStart)
        {
            tweenConfig.delay = 0f;
        }

        if (!IsDelayOnlyFirstTime && !IsFirstStart)
        {
            tweenConfig.delay = BetweenDelay;
        }

        if (IsFirstStart)
        {
            IsFirstStart = false;

            ScaleData.To += InitialOffset;
        }

        if (ScaleData.IsTo)
        {
            // The target is computed before To is advanced below. For example, with To (1,1,1),
            // zero InitialOffset and ToIncrease (0,0,30), round one aims at (1,1,31) and round two
            // at (1,1,61).
            tweenConfig.scale(ScaleData.To + ToIncrease, ScaleData.IsRelative);
        }
        else
        {
            tweenConfig.setIsFrom();

            tweenConfig.scale(ScaleData.From, ScaleData.IsRelative);
        }

        // Advanced in both branches, so From-mode rounds also move the stored target.
        ScaleData.To += ToIncrease;

        MyTween = new GoTween(transform, ScaleData.Duration, tweenConfig, onCompleted);

        // Every completion runs the caller's callback and starts the next round with it, so rounds
        // continue until the tween is removed.
        MyTween.setOnCompleteHandler((a) =>
        {
            if (onCompleted != null)
            {
                onCompleted(a);
            }
            StartTween(onCompleted);
        });
        
        Go.addTween(MyTween);
    }
}
