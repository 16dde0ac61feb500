/*
 * Fades a full-screen Image by tweening its color, using the ImageColor property and a
 * time-scale-independent update so it still runs when the game is paused. FadeIn and FadeOut
 * exclude each other: starting one destroys the other's tween and clears its flag. A call made
 * while the same fade is already running is ignored. When a fade completes it raises
 * OnFadingInDone or OnFadingOutDone and then clears its flag. Awake publishes the component
 * through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour {

    public static FadeManager Instance;
    public Image Image;
    public Color FadeInStartColor = Color.black;
    public Color FadeInEndColor = new Color(0, 0, 0, 1);
    public float FadeInDuration = 1;
    public float FadeInDelay = 0;

    public Color FadeOutStartColor = new Color(0, 0, 0, 1);
    public Color FadeOutEndColor = Color.black;
    public float FadeOutDuration = 1;
    public float FadeOutDelay = 0;

    public SafeEvent OnFadingOutDone = new SafeEvent();
    public SafeEvent OnFadingInDone = new SafeEvent();

    public bool IsFadingOut
    {
        get { return _isFadingOut; }
    }

    /// <summary>
    /// The tweens animate this property by the name "ImageColor", so renaming it breaks both fades.
    /// </summary>
    public Color ImageColor
    {
        get
        {
            return Image.color;
        }

        set
        {
            Image.color = value;
        }
    }

    private void Awake()
    {
        Instance = this;    
    }

    /// <summary>
    /// These flags are serialized so they can be watched in the inspector, and they gate re-entry
    /// into FadeIn and FadeOut.
    /// </summary>
    [SerializeField] private bool _isFadingIn = false;
    [SerializeField] private bool _isFadingOut = false;

    private GoTween _fadingInTween;
    private GoTween _fadingOutTween;

    public void FadeIn(float duration = -1)
    {
        if (_isFadingIn)
            return;

        // An interrupted fade-out is dropped, and the image then snaps to FadeInStartColor.
        if (_isFadingOut)
        {
            _isFadingOut = false;
            if (_fadingOutTween != null)
                _fadingOutTween.destroy();
        }

        _isFadingIn = true;
        Image.color = FadeInStartColor;

        GoTweenConfig cfg = new GoTweenConfig();
        cfg.colorProp("ImageColor", FadeInEndColor);
        // The flag is still set while the handlers run, so a FadeIn call made from OnFadingInDone
        // returns early.
        cfg.onComplete((t) =>
            {
                OnFadingInDone.Invoke();
                _isFadingIn = false;
            });

        cfg.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

        if (FadeInDelay > 0.000001f)
            cfg.setDelay(FadeInDelay);

        float tweenDuration = FadeInDuration;
        // Any value of 0.001 or less, such as the default -1, falls back to FadeInDuration, so
        // FadeIn(0.5f) lasts 0.5 s.
        if (duration > 0.001f)
            tweenDuration = duration;

        _fadingInTween = Go.to(this, tweenDuration, cfg);
    }

    public void FadeOut()
    {
        if (_isFadingOut)
            return;

        // Interrupting a fade-in does not reset the color, so the fade-out continues from whatever
        // color is shown. A fresh fade-out starts from FadeOutStartColor.
        if(_isFadingIn)
        {
            if (_fadingInTween != null)
                _fadingInTween.destroy();
            _isFadingIn = false;
        }
        else
            Image.color = FadeOutStartColor;


        _isFadingOut = true;
        GoTweenConfig cfg = new GoTweenConfig();
        cfg.colorProp("ImageColor", FadeOutEndColor);
        cfg.onComplete((t) =>
            {
                OnFadingOutDone.Invoke();
                _isFadingOut = false;
            });
        cfg.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

        if (FadeOutDelay > 0.000001f)
            cfg.setDelay(FadeOutDelay);

        _fadingOutTween = Go.to(this, FadeOutDuration, cfg);
    }

    public EyeBlink ScreenBlinkQuad;


}
