/*
 * Tweens a colour that lives only in this component's RendererColor property, with nothing applied
 * to a renderer. StartTween destroys any earlier tween, picks the direction from ColorData.IsTo,
 * and registers a new tween with Go. ResetTween and the direction helpers change only the stored
 * colour and the IsTo flag.
 */
using UnityEngine;
using System;


public class GoTweenSimpleColorProperty : GoTweenBaseBehaviour
{
    public GoTweenExtendedDataColor ColorData;
    Color _rendererColor;

    /// <summary>
    /// The tween writes here through the name given to colorProp, and the setter only stores the
    /// value.
    /// </summary>
    public Color RendererColor
    {
        get { return _rendererColor; }

        set
        {
            _rendererColor = value;
        }
    }

    // Methods
    // ---------------------------------------------------------------------------------

    public override void StartTween(System.Action<AbstractGoTween> onCompleted = null)
    {
        if (MyTween != null)
        {
            MyTween.destroy();
        }

        GoTweenConfig myConfig = ColorData.SetupConfig();

        if (ColorData.IsTo)
        {
            // Snapping to From makes every to tween start at From.
            RendererColor = ColorData.From;
            myConfig.colorProp("RendererColor", ColorData.To, ColorData.IsRelative);
        }
        else
        {
            // No start colour is set here, so the tween moves from whatever RendererColor holds
            // toward From.
            myConfig.colorProp("RendererColor", ColorData.From, ColorData.IsRelative);
        }

        MyTween = new GoTween(this, ColorData.Duration, myConfig, onCompleted);
        Go.addTween(MyTween);
    }


    public override void ResetTween()
    {
        // Restores the starting colour of the current direction without running a tween.
        if (ColorData.IsTo) {
            RendererColor = ColorData.From; 
        } else {
            RendererColor = ColorData.To; 
        }
    }

    public void StartTweenReversed(System.Action<AbstractGoTween> onCompleted = null)
    {
        // The changed IsTo stays in ColorData for later calls.
        ColorData.IsTo = false;
        StartTween(onCompleted);
    }


    public void StartTweenForward(System.Action<AbstractGoTween> onCompleted = null)
    {
        ColorData.IsTo = true;
        StartTween(onCompleted);
    }


}
