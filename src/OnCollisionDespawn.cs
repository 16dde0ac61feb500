/*
 * Returns its object to the shared pool on a collision, at once when DestroyDelay is zero or
 * negative, or after that many seconds through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class OnCollisionDespawn : MonoBehaviour 
{
	public float DestroyDelay = 0f;
	
	void OnCollisionEnter(Collision collision)
	{
		if(DestroyDelay <= 0f)
		{
			AdvancePool.Instance.Despawn(transform);
		}
		else
		{
			StartCoroutine(DestroyDelayed(DestroyDelay));
		}
	}
	
	private IEnumerator DestroyDelayed(float time)
	{
		yield return new WaitForSeconds(time);
		
		AdvancePool.Instance.Despawn(transform);
	}
}
