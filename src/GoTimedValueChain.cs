/*
 * Start builds a GoTween chain from TimedValue in list order. Each changing entry adds a tween of
 * ChangingPropertyName on this component, followed by its delay if that is positive. The chain
 * plays at once and logs when complete; ChangingObject is set to this, replacing any earlier
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoTimedValueChain : MonoBehaviour
{
    public object ChangingObject;
    [SerializeField]
    private float _testProperty = 0f;
    public GoTweenChain TweenChain;

    public string ChangingPropertyName = "TestProperty";

    public List<GoTimedValueFloat> TimedValue = new List<GoTimedValueFloat>();

    public float TestProperty
    {
        get { return _testProperty; }
        set { _testProperty = value; }
    }

    void Start()
    {
        ChangingObject = this;
        TweenChain = new GoTweenChain();
        for (int i = 0; i < TimedValue.Count; i++)
        {
            if (TimedValue[i].IsChanging)
                TweenChain.append(TimedValue[i].GetTween(ChangingObject, ChangingPropertyName));
            if (TimedValue[i].Delay > 0.000001f)
                TweenChain.appendDelay(TimedValue[i].Delay);
        }
        TweenChain.setOnCompleteHandler(a => OnChainComplete());

        TweenChain.play();
    }

    private void OnChainComplete()
    {
        Debug.Log("Chain complete on " + gameObject.name);
    }
}
