/*
 * Despawns its object TimeToDespawn seconds after each spawn.
 */
using UnityEngine;
using System.Collections;

public class TimedDespawn : MonoBehaviour 
{
	public float TimeToDespawn = 1.0f;
	
	void OnSpawned()
	{
		// Started by name so OnDespawned can stop it by name; otherwise a timer left from an
		// earlier life would despawn a reused copy early.
		StartCoroutine("DespawnThisDelayed");
	}
	
	IEnumerator DespawnThisDelayed()
	{
		yield return new WaitForSeconds(TimeToDespawn);
		
		AdvancePool.Instance.Despawn(transform);
	}

	void OnDespawned()
	{
		StopCoroutine("DespawnThisDelayed");
	}
}
