/*
 * A button that Show and Hide make interactable or not, optionally playing a scale tween as well.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowableElementButton : ShowableElement
{
    public GoTweenSimpleScale TweenScale;

    public Button Button;

    public bool StartHidden = false;

    void Start()
    {
        // Hides in Start, so the button begins non-interactable and its hide tween plays.
        if (StartHidden) {
            Hide();
        }
    }

    public override void Show()
    {
        Button.interactable = true;

        if (TweenScale != null) {
            // Showing plays the scale tween reversed and hiding plays it forward, so forward is
            // the hiding motion.
            TweenScale.StartTweenReversed();
        }
    }

    public override void Hide()
    {
        Button.interactable = false;

        if (TweenScale != null) {
            TweenScale.StartTweenForward();
        }
    }
}
