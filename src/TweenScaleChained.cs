using UnityEngine;
using System;

/// <summary>
/// Scales the object with a GoTweenChain: InitialDelay, then an inner chain repeated Iterations
/// times with TweenChainLoopType. Each pass of the inner chain scales to To and waits
/// InnerDelayHalf. When TweenPositionLoopType is PingPong, it then scales back to From and waits
/// InnerDelaySecondHalf. Play destroys any earlier chain, snaps the scale to From and can attach a
/// completion callback to the whole chain. Awake and spawn play without a callback.
/// </summary>
public class TweenScaleChained : MonoBehaviour
{
    public Vector3 From = Vector3.one;

    public Vector3 To = Vector3.one;

    public bool PlayOnAwake;

    public GoEaseType EaseType;

    public float Duration = 1f;

    public float InitialDelay = 1f;

    public float InnerDelayHalf = 1f;

    public float InnerDelaySecondHalf = 2f;

    public GoLoopType TweenPositionLoopType = GoLoopType.PingPong;

    public GoLoopType TweenChainLoopType;

    public int Iterations = 1;

    private GoTweenChain MainChain;

    public bool Spawnable = false;

    void Awake()
    {
        if (PlayOnAwake)
        {
            Play(null);
        }
    }

    void OnSpawned()
    {
        if (Spawnable)
        {
            Play(null);
        }
    }

    /// <summary>
    /// Despawn only pauses. Play on the next spawn destroys MainChain and makes a new chain.
    /// </summary>
    void OnDespawned()
    {
        if (Spawnable)
        {
            Pause();
        }
    }

    void OnDestroy()
    {
        if (MainChain != null)
        {
            Go.removeTween(MainChain);

            MainChain.destroy();
        }
    }

    public void Play(Action<AbstractGoTween> onComplete = null)
    {
        if (MainChain != null)
        {
            MainChain.destroy();
        }

        // Logs the scale before and after it is snapped to From.
        Debug.Log("Local scale " + transform.localScale);
        
        transform.localScale = From;

        Debug.Log("Local scale after" + transform.localScale);

        GoTweenConfig tweenConfig = new GoTweenConfig();

        // The target is absolute, so each pass ends at To whatever scale it started from.
        tweenConfig.scale(To, false);

        tweenConfig.easeType = EaseType;
        tweenConfig.loopType = TweenPositionLoopType;
        // Each leg plays once; repetition comes from RepeatedChain's Iterations.
        tweenConfig.iterations = 1;
                
        GoTween tween = new GoTween(transform, Duration, tweenConfig);

        MainChain = new GoTweenChain();

        MainChain.appendDelay(InitialDelay);

        GoTweenCollectionConfig tweenChainConfig = new GoTweenCollectionConfig()
        {
            iterations = Iterations,
            loopType = TweenChainLoopType
        };

        GoTweenChain RepeatedChain = new GoTweenChain(tweenChainConfig);

        RepeatedChain.append(tween);

        RepeatedChain.appendDelay(InnerDelayHalf);

        // The return leg exists only for PingPong; other loop types give one leg and one delay per
        // pass.
        if (TweenPositionLoopType == GoLoopType.PingPong)
        {
            GoTweenConfig tweenConfig2 = new GoTweenConfig();

            tweenConfig2.scale(From, false);
            
            tweenConfig2.easeType = EaseType;
            tweenConfig2.loopType = TweenPositionLoopType;
            tweenConfig2.iterations = 1;

            GoTween tween2 = new GoTween(transform, Duration, tweenConfig2);

            RepeatedChain.append(tween2);

            RepeatedChain.appendDelay(InnerDelaySecondHalf);
        }

        MainChain.append(RepeatedChain);

        // Execute the method onComplete at the end.
        if(onComplete != null)
        {
            // Set on MainChain, so it fires after the whole sequence. With the defaults (Duration
            // 1, delays 1, 1 and 2, PingPong, one iteration) that is 1 + 1 + 1 + 1 + 2 = 6 seconds
            // after Play.
            MainChain.setOnCompleteHandler(onComplete);
        }

        MainChain.play();    
    }

    public void Pause()
    {
        if (MainChain != null)
        {
            MainChain.pause();
        }
    }

    public void Reset()
    {
        if (MainChain != null)
        {
            MainChain.rewind(false);
        }
    }
}
