/*
 * Spawns Prefab from the pool where this object stood whenever it is despawned.
 */
using UnityEngine;

public class OnDespawnInstantiate : MonoBehaviour 
{
	public Transform Prefab;
	
	void OnDespawned()
	{
		if(Prefab != null)
		{
			AdvancePool.Instance.Spawn(Prefab, transform.position, Quaternion.identity);
		}
	}
}
