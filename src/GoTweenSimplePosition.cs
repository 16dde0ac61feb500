/*
 * Moves this transform, in world or local space, with one position tween built from PositionData.
 * StartTween removes any earlier tween from Go, builds the config, picks To or From by IsTo, and
 * registers the new tween. The Reversed and Forward helpers set IsTo and then call StartTween.
 */
using UnityEngine;
using System;

public class GoTweenSimplePosition : GoTweenBaseBehaviour
{
    public GoTweenExtendedDataPosition PositionData;

    protected override void Awake()
    {
        base.Awake();
    }


    // Methods
    // ---------------------------------------------------------------------------------

    public override void StartTween(System.Action<AbstractGoTween> onCompleted = null)
    {
        if (MyTween != null)
        {
            // The earlier tween is only removed from Go, not destroyed as in the colour and
            // rotation components.
            Go.removeTween(MyTween);
        }

        GoTweenConfig myConfig = PositionData.SetupConfig();

        if (PositionData.IsTo)
        {
            if (PositionData.IsLocal)
                myConfig.localPosition(PositionData.To, PositionData.IsRelative);
            else
                myConfig.position(PositionData.To, PositionData.IsRelative);
        }
        else
        {
            // No setIsFrom is applied here, so From is passed as the position the tween moves to.
            if (PositionData.IsLocal)
                myConfig.localPosition(PositionData.From, PositionData.IsRelative);
            else
                myConfig.position(PositionData.From, PositionData.IsRelative);
        }
            
        // MyTween keeps the new tween so that the next StartTween and OnDestroy can remove it.
        MyTween = new GoTween(transform, PositionData.Duration, myConfig, onCompleted);
        Go.addTween(MyTween);
    }


    public void StartTweenReversed(System.Action<AbstractGoTween> onCompleted = null)
    {
        // IsTo stays changed on PositionData after this call.
        PositionData.IsTo = false;
        StartTween(onCompleted);
    }


    public void StartTweenForward(System.Action<AbstractGoTween> onCompleted = null)
    {
        PositionData.IsTo = true;
        StartTween(onCompleted);
    }

}
