/*
 * Rotates this transform, in world or local space, with one rotation tween built from
 * RotationData. StartTween destroys any earlier tween, builds the config, picks To or From by
 * IsTo, and registers the new tween with Go. The Reversed and Forward helpers set IsTo and then
 * call StartTween.
 */
using UnityEngine;
using System;

public class GoTweenSimpleRotation : GoTweenBaseBehaviour
{
    public GoTweenExtendedDataRotation RotationData;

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
            // Destroying the old tween keeps only one rotation tween acting on the transform.
            MyTween.destroy();
        }

        GoTweenConfig myConfig = RotationData.SetupConfig();

        if (RotationData.IsTo)
        {
            if (RotationData.IsLocal) {
                myConfig.localRotation(RotationData.To, RotationData.IsRelative);
            } else {
                myConfig.rotation(RotationData.To, RotationData.IsRelative);
            }
        } 
        else
        {
            // From goes in as the tween's target rotation, because no setIsFrom is applied.
            if (RotationData.IsLocal) {
                myConfig.localRotation(RotationData.From, RotationData.IsRelative);
            } else {
                myConfig.rotation(RotationData.From, RotationData.IsRelative);
            }
        }

        // The tween is stored in MyTween so that StopTween, OnDestroy and the next StartTween can
        // find it.
        MyTween = new GoTween(transform, RotationData.Duration, myConfig, onCompleted);
        Go.addTween(MyTween);
    }


    public void StartTweenReversed(System.Action<AbstractGoTween> onCompleted = null)
    {
        // The direction set here persists in RotationData for later StartTween calls.
        RotationData.IsTo = false;
        StartTween(onCompleted);
    }


    public void StartTweenForward(System.Action<AbstractGoTween> onCompleted = null)
    {
        RotationData.IsTo = true;
        StartTween(onCompleted);
    }

}
