/*
 * Builds and plays a two-level tween chain that moves this transform through sequences of
 * positions. StartTween makes an outer chain from MainChainData, then one inner chain for each
 * entry of TweenPositionCollections. Each inner chain holds one position tween per data item, in
 * list order, and is appended to the outer chain in turn. The outer chain is stored in MyTween so
 * the base OnDestroy can remove it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GoTweenExtendedDataPositionCollection : GoTweenExtendedDataCollection<GoTweenExtendedDataPosition>
{
}

public class GoTweenChainPosition : GoTweenChainAbstract
{
    public List<GoTweenExtendedDataPositionCollection> TweenPositionCollections = null;


    public override void StartTween(System.Action<AbstractGoTween> onCompleted = null)
    {
        var MainChain = new GoTweenChain(new GoTweenCollectionConfig()
        {
            iterations = MainChainData.Iterations,
            loopType = MainChainData.LoopType
        });

        // Delays that are zero, negative or tiny are skipped rather than appended as empty steps.
        if (MainChainData.Delay > 0.000001f) {
            MainChain.appendDelay(MainChainData.Delay);
        }

        // TweenPositionCollections must be assigned before this runs, because it defaults to null
        // and is read directly.
        for (int i = 0; i < TweenPositionCollections.Count; ++i)
        {
            var dataCol = TweenPositionCollections[i];

            var tweenChain = new GoTweenChain(new GoTweenCollectionConfig()
            {
                iterations  = dataCol.ChainData.Iterations,
                loopType    = dataCol.ChainData.LoopType
            });

            if (dataCol.ChainData.Delay > 0.000001f) {
                tweenChain.appendDelay(dataCol.ChainData.Delay);
            }


            for (int n = 0; n < TweenPositionCollections[i].Collection.Count; ++n)
            {
                var data = TweenPositionCollections[i].Collection[n];

                // SetupConfig supplies the item's own delay, ease, repeat count and loop type; the
                // position target is added below.
                var cfg = data.SetupConfig();

                if (data.IsTo)
                {
                    if (data.IsLocal)
                        cfg.localPosition(data.To, data.IsRelative);
                    else
                        cfg.position(data.To, data.IsRelative);
                }
                else
                {
                    // setIsFrom makes the From value where the movement starts rather than where
                    // it ends.
                    cfg.setIsFrom();

                    if (data.IsLocal)
                        cfg.localPosition(data.From, data.IsRelative);
                    else
                        cfg.position(data.From, data.IsRelative);
                }

                // onCompleted is handed to every item tween, not to either chain.
                var tween = new GoTween(transform, data.Duration, cfg, onCompleted);
                tweenChain.append(tween);
            }

            MainChain.append(tweenChain);
        }

        MyTween = MainChain; //  Assigning for safe destruction OnDestroy

        MainChain.play();
    }
}
