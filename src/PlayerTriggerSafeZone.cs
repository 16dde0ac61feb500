/*
 * Counts the player's safe-zone overlaps: each player collider entering adds one and leaving
 * removes one.
 */
using UnityEngine;

public class PlayerTriggerSafeZone : MonoBehaviour
{
	protected virtual void OnTriggerEnter2D(Collider2D otherCollider)
	{
		if (PlayerActor.Instance.MyColliders.Colliders.ContainsKey(otherCollider.name))
		{
			PlayerActor.Instance.SafeZoneCount++;
		}
	}

	protected virtual void OnTriggerExit2D(Collider2D otherCollider)
	{
		if (PlayerActor.Instance.MyColliders.Colliders.ContainsKey(otherCollider.name))
		{
			PlayerActor.Instance.SafeZoneCount--;
		}
	}
}
