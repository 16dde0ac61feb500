/*
 * Damages the player on trigger entry, then ignores further hits for TriggerEnterTimeout seconds
 * of scaled time. It can despawn itself after AutodestroyTime or on trigger entry.
 */
using UnityEngine;
using System.Collections;

public class PlayerTriggerDamage : MonoBehaviour
{
	public bool IsDespawningOnTrigger;
	public float AutodestroyTime;
	public int Damage = 30;
	public float TriggerEnterTimeout = 5;

	float _currentTriggerEnterTimeout;

	void OnSpawned()
	{
		if(AutodestroyTime > 0.000001f)
		{
			StartCoroutine("QuietlyDespawn");
		}
	}

	void OnDespawned()
	{
		StopCoroutine("QuietlyDespawn");
	}

	IEnumerator QuietlyDespawn()
	{
		yield return new WaitForSeconds(AutodestroyTime);
		AdvancePool.Instance.Despawn(transform);
	}

	void Update()
	{
		if (_currentTriggerEnterTimeout > 0)
		{
			_currentTriggerEnterTimeout -= Time.deltaTime;
		}
	}

	protected virtual void OnTriggerEnter2D(Collider2D otherCollider)
	{
		if (_currentTriggerEnterTimeout <= 0 && PlayerActor.Instance.MyColliders.Colliders.ContainsKey(otherCollider.name))
		{
			_currentTriggerEnterTimeout = TriggerEnterTimeout;
			PlayerActor.Instance.Hit(Damage);
		}
		// This runs on any trigger entry, not just the player's. It stops the timer so the
		// instance isn't despawned a second time later.
		if (IsDespawningOnTrigger)
		{
			StopCoroutine("QuietlyDespawn");
			AdvancePool.Instance.Despawn(transform);
		}
	}
}
