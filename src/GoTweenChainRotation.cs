/*
 * Builds and plays a two-level tween chain that turns this transform through sequences of
 * rotations. StartTween makes an outer chain from MainChainData, then one inner chain per entry of
 * TweenRotationCollections, each holding one rotation tween per data item in order. Inner chains
 * are appended to the outer chain, which is stored in MyTween so the base OnDestroy can remove it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GoTweenExtendedDataRotationCollection : GoTweenExtendedDataCollection<GoTweenExtendedDataRotation>
{
}

public class GoTweenChainRotation : GoTweenChainAbstract
{
    public List<GoTweenExtendedDataRotationCollection> TweenRotationCollections = null;


    public override void StartTween(System.Action<AbstractGoTween> onCompleted = null)
    {
        var MainChain = new GoTweenChain(new GoTweenCollectionConfig()
        {
            iterations = MainChainData.Iterations,
            loopType = MainChainData.LoopType
        });

        // Near-zero or negative delays add no delay step.
        if (MainChainData.Delay > 0.000001f) {
            MainChain.appendDelay(MainChainData.Delay);
        }

        // TweenRotationCollections defaults to null and must be filled in before StartTween runs.
        for (int i = 0; i < TweenRotationCollections.Count; ++i)
        {
            var dataCol = TweenRotationCollections[i];

            var tweenChain = new GoTweenChain(new GoTweenCollectionConfig()
            {
                iterations  = dataCol.ChainData.Iterations,
                loopType    = dataCol.ChainData.LoopType
            });

            if (dataCol.ChainData.Delay > 0.000001f) {
                tweenChain.appendDelay(dataCol.ChainData.Delay);
            }


            for (int n = 0; n < TweenRotationCollections[i].Collection.Count; ++n)
            {
                var data = TweenRotationCollections[i].Collection[n];

                // The item's delay, ease, repeat count and loop type come from SetupConfig before
                // the rotation target is added.
                var cfg = data.SetupConfig();

                if (data.IsTo)
                {
                    if (data.IsLocal)
                        cfg.localRotation(data.To, data.IsRelative);
                    else
                        cfg.rotation(data.To, data.IsRelative);
                }
                else
                {
                    // In the from direction, setIsFrom makes From the starting rotation.
                    cfg.setIsFrom();

                    if (data.IsLocal)
                        cfg.localRotation(data.From, data.IsRelative);
                    else
                        cfg.rotation(data.From, data.IsRelative);
                }

                // Each item tween receives the same onCompleted callback, and the chains receive
                // none.
                var tween = new GoTween(transform, data.Duration, cfg, onCompleted);
                tweenChain.append(tween);
            }

            MainChain.append(tweenChain);
        }

        MyTween = MainChain; //  Assigning for safe destruction OnDestroy

        MainChain.play();
    }
}
