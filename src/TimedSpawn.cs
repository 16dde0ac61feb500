/*
 * Registers Prefab with the pool on Awake, adding InstanceCountToAddToPoolBoss preloaded copies,
 * and each time this component is enabled spawns one copy at its position after TimeToSpawn
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class TimedSpawn : MonoBehaviour 
{
	public Transform Prefab;
	public float TimeToSpawn = 2.0f;
	
	public int InstanceCountToAddToPoolBoss = 10;
	
	void Awake()
	{
		AdvancePool.Instance.AddItem(Prefab, InstanceCountToAddToPoolBoss);
	}

	void OnEnable()
	{
		StartCoroutine(InstantiateDelayed(Prefab, TimeToSpawn));
	}

	private IEnumerator InstantiateDelayed(Transform prefab, float timeToSpawn)
	{
		yield return new WaitForSeconds(timeToSpawn);
		
		AdvancePool.Instance.Spawn(prefab, transform.position, Quaternion.identity);
	}
}
