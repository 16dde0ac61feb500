/*
 * Moves the object with a GoTweenChain: InitialDelay, then an inner chain repeated Iterations
 * times with TweenChainLoopType. Each pass of the inner chain moves to To and waits
 * InnerDelayHalf. When TweenPositionLoopType is PingPong, it then moves back to From and waits
 * InnerDelaySecondHalf. Play destroys any earlier chain and, unless moves are relative, first
 * snaps the object to From. With the defaults (Duration 1, delays 1, 1 and 2, PingPong, one
 * iteration) the chain lasts 1 + 1 + 1 + 1 + 2 = 6 seconds. The Spawnable flag ties play and
 * removal to pool spawn and despawn.
 */
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
    public Vector3 From = Vector3.zero;

    public Vector3 To = Vector3.up;

    public bool UseLocalDirections;

    public bool IsLocal = true;

    public bool IsRelative;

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
        if(Spawnable)
        {
            if(MainChain != null)
            {
                Go.removeTween(MainChain);

                MainChain.destroy();
            }
        }
    }

    void OnDestroy()
    {
        if(MainChain != null)
        {
            Go.removeTween(MainChain);

            MainChain.destroy();
        }
    }

    public void Play()
    {
        if(MainChain != null)
        {
            MainChain.destroy();
        }

        // In relative mode the tween offsets from wherever the object already is, so From is not
        // applied.
        if(!IsRelative)
        {
            if(IsLocal)
            {
                transform.localPosition = From;
            }
            else
            {
                transform.position = From;
            }
        }
        
        GoTweenConfig tweenConfig = new GoTweenConfig();
        
        if(IsLocal)
        {
            if(UseLocalDirections)
            {
                // To.x and To.y are taken along the object's right and up axes, and To.z is kept.
                // For example, To (2,0,0) on an object rotated 90° about z becomes (0,2,0).
                Vector3 desiredPosition = new Vector3(0f, 0f, To.z) + To.x * transform.right + To.y * transform.up;

                tweenConfig.localPosition(desiredPosition, IsRelative);
            }
            else
            {
                tweenConfig.localPosition(To, IsRelative);
            }
        }
        else
        {
            tweenConfig.position(To, IsRelative);
        }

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
        if(TweenPositionLoopType == GoLoopType.PingPong)
        {
            GoTweenConfig tweenConfig2 = new GoTweenConfig();
        
            if(IsLocal)
            {
                // The return target is From as given, with no local-direction conversion.
                tweenConfig2.localPosition(From, IsRelative);
            }
            else
            {
                tweenConfig2.position(From, IsRelative);
            }

            tweenConfig2.easeType = EaseType;
            tweenConfig2.loopType = TweenPositionLoopType;
            tweenConfig2.iterations = 1;

            GoTween tween2 = new GoTween(transform, Duration, tweenConfig2);

            RepeatedChain.append(tween2);

            RepeatedChain.appendDelay(InnerDelaySecondHalf);
        }

        MainChain.append(RepeatedChain);

        MainChain.play();
    }

    public void Pause()
    {
        if(MainChain != null)
        {
            MainChain.pause();
        }
    }

    public void Reset()
    {
        if(MainChain != null)
        {
            MainChain.rewind(false);
        }
    }
}
