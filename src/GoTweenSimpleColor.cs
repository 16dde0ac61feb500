/*
 * Animates the colour of a renderer on this object with one tween on the RendererColor property.
 * Awake finds a renderer if none is assigned, then the base Awake may start the tween. Each write
 * to RendererColor is pushed to the renderer: a SpriteRenderer is tinted directly, and other
 * renderers have their material tinted. StartTween replaces any earlier tween, and the Reversed
 * and Forward helpers set ColorData.IsTo before starting.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Renderer))]
public class GoTweenSimpleColor : GoTweenBaseBehaviour {

    public GoTweenExtendedDataColor ColorData;

    [Header("Affected Renderer")]
    public Renderer MyRenderer;

    Color _rendererColor;


    // Methods
    // ---------------------------------------------------------------------------------

    protected override void Awake()
    {
        // The lookup must come before base.Awake, because that can call StartTween, which writes
        // to the renderer.
        if (MyRenderer == null)
        {
            //  Trying to get from current object

            MyRenderer = GetComponent<SpriteRenderer>();

            // A SpriteRenderer is tried first; otherwise any Renderer, such as a MeshRenderer, is
            // taken.
            if (MyRenderer == null) {
                MyRenderer = GetComponent<Renderer>();
            }


            if (MyRenderer == null)
            {
                // The error is only logged, and Awake carries on to base.Awake.
                Debug.LogError("No renderer found on game object!", gameObject);
            }
        }

        base.Awake();
    }


    void SetRendererColor (Color color)
    {
        if (MyRenderer is SpriteRenderer)
        {
            SpriteRenderer rend = MyRenderer as UnityEngine.SpriteRenderer;
            rend.color = color;
        }
        else
        {
            //  E.g. MeshRenderer
            if (ColorData.IsSharedMaterial) {
                // sharedMaterial changes the material asset used by every renderer that shares it,
                // while material gives this renderer its own copy.
                MyRenderer.sharedMaterial.color = color;
            }
            else {
                MyRenderer.material.color = color;
            }
        }
    }


    /// <summary>
    /// The tween drives this property by the name passed to colorProp, so renaming it breaks that
    /// link.
    /// </summary>
    public Color RendererColor
    {
        get { return _rendererColor; }

        set
        {
            _rendererColor = value;
            SetRendererColor(_rendererColor);
        }
    }


    public override void StartTween(System.Action<AbstractGoTween> onCompleted = null)
    {
        if (MyTween != null)
        {
            // The old tween is destroyed first so that two tweens never drive the colour at once.
            MyTween.destroy();
        }

        GoTweenConfig myConfig = ColorData.SetupConfig();

        if (ColorData.IsTo)
        {
            // In the to direction the colour is snapped to From first, so the tween always runs
            // from From to To.
            RendererColor = ColorData.From;
            myConfig.colorProp("RendererColor", ColorData.To, ColorData.IsRelative);
        }
        else
        {
            // In the from direction no start colour is set, and the tween moves from the current
            // RendererColor toward From.
            myConfig.colorProp("RendererColor", ColorData.From, ColorData.IsRelative);
        }

        MyTween = new GoTween(this, ColorData.Duration, myConfig, onCompleted);
        // MyTween is kept so that StopTween, OnDestroy and the next StartTween can reach it.
        Go.addTween(MyTween);
    }


    /// <summary>
    /// Snaps the colour back to where the current direction starts: From for to tweens and To for
    /// from tweens.
    /// </summary>
    public override void ResetTween()
    {
        if (ColorData.IsTo) {
            RendererColor = ColorData.From;
        } else {
            RendererColor = ColorData.To;
        }
    }

    public void StartTweenReversed(System.Action<AbstractGoTween> onCompleted = null)
    {
        // IsTo is stored in ColorData, so the direction set here persists for later StartTween and
        // ResetTween calls.
        ColorData.IsTo = false;
        StartTween(onCompleted);
    }


    public void StartTweenForward(System.Action<AbstractGoTween> onCompleted = null)
    {
        ColorData.IsTo = true;
        StartTween(onCompleted);
    }


}
