/*
 * Rotates the transform through an endless chain of single-iteration tweens, each one reaching
 * ToIncrease further than the last. Capture stores the starting rotation and target. ResetTween
 * restores both and rearms the first-start handling. StartTween builds and queues the next step,
 * and its completion handler calls StartTween again.
 */
using UnityEngine;
using System;

public class SingleRepeatedTweenRotation : GoTweenBaseBehaviour
{
    public GoTweenExtendedDataRotation RotationData;

    public bool IsInitialOffsetCurrentRotation = false;
    public Vector3 ToIncrease = new Vector3(0, 0, 30);
    public Vector3 InitialOffset = new Vector3(0f, 0, 0);

    /// <summary>
    /// Cleared by the first StartTween and set again by ResetTween. It decides whether the delay
    /// applies and whether the offset is added.
    /// </summary>
    bool IsFirstStart = true;
    public bool IsDelayOnlyFirstTime = true;

    public Vector3 InitialRotation = Vector3.zero;
    public Vector3 InitialTo = Vector3.zero;

    public override void Capture ()
    {
        base.Capture ();

        //Capture initials
        if (RotationData.IsLocal) {
            InitialRotation = transform.localRotation.eulerAngles;
        }
        else {
            InitialRotation = transform.rotation.eulerAngles;
        }
        // InitialTo lets ResetTween undo the increments and offset that StartTween adds to To.
        InitialTo = RotationData.To;
    }

    public override void ResetTween ()
    {
        base.ResetTween ();
		IsFirstStart = true;

        if (RotationData.IsLocal) {
            transform.localRotation = Quaternion.Euler(InitialRotation);
        }
        else {
            transform.rotation = Quaternion.Euler(InitialRotation);
        }
        RotationData.To = InitialTo;
    }

    public override void StartTween (Action<AbstractGoTween> onCompleted = null)
    {
        if (MyTween != null) {
            // The previous tween is destroyed before a new one replaces MyTween.
            MyTween.destroy();
        }

        GoTweenConfig config = RotationData.SetupConfig();
        // One iteration per tween; the repetition comes from the completion handler restarting it.
        config.iterations = 1;

        if (IsDelayOnlyFirstTime) {
            if (!IsFirstStart) {
                // After the first step the delay is dropped, so the chain runs without pauses.
                config.delay = 0f;
            }
        }

        if (IsFirstStart) {
            IsFirstStart = false;

            if (IsInitialOffsetCurrentRotation) {
                if (RotationData.IsLocal) {
                    // The current rotation replaces InitialOffset, but only at the first start.
                    InitialOffset = transform.localRotation.eulerAngles;
                }
                else {
                    InitialOffset = transform.rotation.eulerAngles;
                }
            }
            // Added to To only once. ResetTween restores To from InitialTo, which removes the
            // offset again.
            RotationData.To += InitialOffset;
        }

        if (RotationData.IsTo) {
            if (RotationData.IsLocal) {
                // With To 0, no offset and ToIncrease 30, the first tween goes to 30 and To
                // becomes 30. The next tweens go to 60 and then 90.
                config.localRotation(RotationData.To + ToIncrease, RotationData.IsRelative);
            }
            else {
                config.rotation(RotationData.To + ToIncrease, RotationData.IsRelative);
            }
        }
        else {
            // In from mode each tween starts at From, while To keeps growing by ToIncrease.
            config.setIsFrom();

            if (RotationData.IsLocal) {
                config.localRotation(RotationData.From, RotationData.IsRelative);
            }
            else {
                config.rotation(RotationData.From, RotationData.IsRelative);
            }

        }

        // Advances the stored target so the next step builds on this one.
        RotationData.To += ToIncrease;

        MyTween = new GoTween(transform, RotationData.Duration, config, onCompleted);

        // Each completion runs the caller's callback and starts the next step with it; this class
        // has no stop condition.
        MyTween.setOnCompleteHandler((a) => {
            if (onCompleted != null) {
                onCompleted(a);
            }
            StartTween(onCompleted);
        });
            
        Go.addTween(MyTween);
    }
}
