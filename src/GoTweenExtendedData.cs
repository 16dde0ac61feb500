/*
 * Holds the settings shared by the tween data types (delay, duration, easing, loop type and repeat
 * count) and turns them into a GoTweenConfig through SetupConfig.
 */
using UnityEngine;

public abstract class GoTweenExtendedData
{
    [Header("Common Properties")]
    public float Delay;
    public float Duration = 1f;
    public GoEaseType EaseType;
    public GoLoopType LoopType;

    [SerializeField] public int _iterations = 1;

    public GoTweenExtendedData()
    {
        Delay = 0f;
        Duration = 1f;
        _iterations = 1;
    }

    /// <summary>
    /// Counts of zero or below become int.MaxValue, so 0 repeats practically forever, while 2 stays
    /// 2.
    /// </summary>
    public int Iterations { get { return _iterations <= 0 ? int.MaxValue : _iterations; } }


    /// <summary>
    /// Callers add the animated property to the returned config themselves.
    /// </summary>
    public virtual GoTweenConfig SetupConfig()
    {
        return new GoTweenConfig()
        {
            delay = Delay,
            easeType = EaseType,
            iterations = Iterations,
            loopType = LoopType
        };
    }
}
