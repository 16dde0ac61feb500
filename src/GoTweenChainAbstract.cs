/*
 * Base for components that build a nested tween chain, with the outer chain's delay, loop type and
 * repeat count held in MainChainData.
 */
using UnityEngine;
using System;

public abstract class GoTweenChainAbstract : GoTweenBaseBehaviour
{
    public GoTweenChainData MainChainData;
}


[Serializable]
public class GoTweenChainData
{
    [Header("Chain Properties")]
    public float Delay = 0;
    public GoLoopType LoopType;

    [SerializeField] public int _iterations = 1;

    /// <summary>
    /// Zero or below means practically endless: 0 becomes int.MaxValue, and 3 stays 3.
    /// </summary>
    public int Iterations { get { return _iterations <= 0 ? int.MaxValue : _iterations; } }
}
