/*
 * Animates a colour along TweenGradient by letting GoKit tween the SampleTime property from 0 to
 * 1. The property setter evaluates the gradient and writes the result to SpriteRenderer.color or,
 * for other renderers, to the material colour. Play removes and destroys any running tween before
 * starting a new one. The Spawnable flag ties play and teardown to pool spawn and despawn.
 * OnDestroy removes the tween.
 */
using UnityEngine;

public class TweenColor : MonoBehaviour
{
    public Gradient TweenGradient;
    public float Duration = 1f;
    public float Delay;
    public bool PlayOnAwake;
    public GoEaseType EaseType;

    private GoTween _tween;

    public bool Spawnable;

    private Renderer _myRenderer;

    private float _sampleTime;

    /// <summary>
    /// Play drives this property by its name through floatProp, so renaming it breaks the tween.
    /// Values run from 0 at the gradient's start to 1 at its end.
    /// </summary>
    public float SampleTime
    {
        get
        {
            return _sampleTime;
        }
        set
        {
            _sampleTime = value;

            if(_myRenderer != null)
            {
                if(_myRenderer is SpriteRenderer)
                {
                    (_myRenderer as SpriteRenderer).color = TweenGradient.Evaluate(_sampleTime);
                }
                else
                {
                    _myRenderer.material.color = TweenGradient.Evaluate(_sampleTime);
                }
            }
        }
    }

    public Color SampleColor
    {
        get
        {
            return TweenGradient.Evaluate(_sampleTime);
        }
    }

    void Awake()
    {
        _myRenderer = GetComponent<Renderer>();

        if(_myRenderer == null)
        {
            Debug.LogWarning("My renderer is null!", gameObject);
        }

        if(PlayOnAwake)
        {
            Play();
        }
    }

    void OnSpawned()
    {
        if(Spawnable)
        {
            Play();
        }
    }

    void OnDespawned()
    {
        if(Spawnable && _tween != null)
        {
            Go.removeTween(_tween);
            _tween.destroy();
        }
    }

    void OnDestroy()
    {
        if(_tween != null)
        {
            Go.removeTween(_tween);
            _tween.destroy();
        }
    }

    public void Play()
    {
        if(_tween != null)
        {
            Go.removeTween(_tween);
            _tween.destroy();
        }

        // Resetting to 0 applies the gradient's first colour at once, even before a delay runs.
        SampleTime = 0f;

        GoTweenConfig tweenConfig = new GoTweenConfig();

        // The target is absolute (not relative), so over Duration the sample goes from 0 to 1 and
        // covers the whole gradient.
        tweenConfig.floatProp("SampleTime", 1f, false);
        tweenConfig.easeType = EaseType;

        // A delay is set only when it is positive.
        if(Delay > float.Epsilon)
        {
            tweenConfig.setDelay(Delay);
        }

        if(_tween != null)
        {
            _tween.destroy();
        }

        _tween = Go.to(this, Duration, tweenConfig);

        
    }

    public void Pause()
    {
        if(_tween != null)
        {
            _tween.pause();
        }
    }
}
