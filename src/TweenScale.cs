/*
 * Tweens the object's uniform scale from From to To with Go.to; Play first snaps the scale to From
 * and destroys any earlier tween. When Spawnable, Awake stores the starting scale, despawn pauses
 * the tween and restores that scale, and spawn plays again.
 */
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public float From = 1f;

    public float To = 1f;

    public float Duration = 1f;

    public float Delay;

    public bool PlayOnAwake;

    public GoEaseType EaseType;

    private GoTween _tween;

    public bool Spawnable;

    private Vector3 _initialScale;

    void Awake()
    {
        if(Spawnable)
        {
            // Captured only when Spawnable, because only despawn restores it.
            _initialScale = transform.localScale;
        }

        if(PlayOnAwake)
        {
            Play();
        }
    }

    /// <summary>
    /// If this Tween belongs to a Prefab we spawn through PoolManager
    /// </summary>
    void OnSpawned()
    {
        if(Spawnable)
        {
            Play();
        }
    }

    /// <summary>
    /// If this Tween belongs to a Prefab we spawn through PoolManager
    /// </summary>
    void OnDespawned()
    {
        if(Spawnable)
        {
            Pause();
        }

        if(Spawnable)
        {
            transform.localScale = _initialScale;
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
            _tween.destroy();
        }

        // From and To are single factors applied to all three axes. For example, From 0.5 sets the
        // scale to (0.5,0.5,0.5).
        transform.localScale = Vector3.one * From;

        GoTweenConfig tweenConfig = new GoTweenConfig();
        // The target is absolute (not relative), so it does not depend on the scale before Play.
        tweenConfig.scale(To, false);
        tweenConfig.easeType = EaseType;

        if(Delay > float.Epsilon)
        {
            tweenConfig.setDelay(Delay);
        }

        _tween = Go.to(transform, Duration, tweenConfig);
    }

    public void Pause()
    {
        if(_tween != null)
        {
            _tween.pause();
        }
    }
}
