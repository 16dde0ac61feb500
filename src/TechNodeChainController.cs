using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TechNodeChainCollection
{
    public List<TechNodeChain> Chains = new List<TechNodeChain>();
}

[System.Serializable]
public class TechNodePhase
{
    public Vector2 MinMaxActivatedTime = new Vector2(2, 2);

    public Vector2 MinMaxDeactivatedTime = new Vector2(2, 2);
}

public class TechNodeChainController : MonoBehaviour
{
    public List<TechNodeChainCollection> ChainCollection = new List<TechNodeChainCollection>();

    public List<TechNodePhase> Phases = new List<TechNodePhase>();

    public Vector2 MinMaxInitialDelay = new Vector2(0, 0);

    public float TweenColorDuration = 1;


	// Use this for initialization
	void Start()
    {
	    StartCoroutine("ChainCoroutine");
	}

    IEnumerator ChainCoroutine()
    {
        // Needs at least one collection and one phase, or the indexing below throws.
        yield return new WaitForSeconds(UnityEngine.Random.Range(MinMaxInitialDelay.x, MinMaxInitialDelay.y));

        int lastCollectionIndex = -1, currentPhaseIndex = 0;
        while(true)
        {
            //how the phase algorithm works

            // 1. select a random group;
            TechNodePhase phase = Phases[currentPhaseIndex];
            // The integer max is exclusive, so this gives 0 to Count - 1.
            int collectionIndex = UnityEngine.Random.Range(0, ChainCollection.Count);
            
            // 2. if collectionIndex is the same as the lastCollectionIndex, we need to reroll
            if (collectionIndex == lastCollectionIndex)
                collectionIndex = (collectionIndex + 1) % ChainCollection.Count;
            lastCollectionIndex = collectionIndex;
            
            TechNodeChainCollection collection = ChainCollection[collectionIndex];


            // 3. fade every group in the collection
            foreach (TechNodeChain chain in collection.Chains)
            {
                chain.TweenToDangerous();
            }
            
            // Adds TweenColorDuration because colliders enable only after the fade ends. This
            // lines up only if the value matches the chains' colour tween duration.
            yield return new WaitForSeconds(TweenColorDuration + UnityEngine.Random.Range(phase.MinMaxActivatedTime.x, phase.MinMaxActivatedTime.y));
            
            // 4. turn off the tech nodes
            foreach (TechNodeChain chain in collection.Chains)
            {
                chain.TweenToInert();
            }
            
            // 5. wait for a delay (offset by the tween effect time)
            yield return new WaitForSeconds(TweenColorDuration + UnityEngine.Random.Range(phase.MinMaxDeactivatedTime.x, phase.MinMaxDeactivatedTime.y));
            
            // 6. move to the next phase
            currentPhaseIndex = (currentPhaseIndex + 1) % Phases.Count;
        }
    }
}
