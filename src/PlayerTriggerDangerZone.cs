/*
 * Damages the player on entering this trigger while in no safe zone. It damages again whenever the
 * safe-zone count falls to zero or below while the player is still inside.
 */
using UnityEngine;
//the colliders should be set as trigger

public class PlayerTriggerDangerZone : MonoBehaviour
{
	public int PlayerDamageOnEnter = 30;
	bool IsInside;

	void Start()
	{
		PlayerActor.Instance.OnSafeZoneCountChange.AddListener(OnPlayerSafeZoneCountChange);
	}

	/// <summary>
	/// IsInside is set and cleared by the trigger callbacks, so leaving a safe zone only hurts
	/// while the player is within this zone.
	/// </summary>
	void OnPlayerSafeZoneCountChange(int newSafeZoneCount)
	{
		if (IsInside && newSafeZoneCount <= 0)
		{
			PlayerActor.Instance.Hit(PlayerDamageOnEnter);
		}
	}

	protected virtual void OnTriggerEnter2D(Collider2D otherCollider)
	{
		if (PlayerActor.Instance.MyColliders.Colliders.ContainsKey(otherCollider.name))
		{
			IsInside = true;
			if (PlayerActor.Instance.SafeZoneCount <= 0)
			{
				PlayerActor.Instance.Hit(PlayerDamageOnEnter);
			}
		}
	}

	protected virtual void OnTriggerExit2D(Collider2D otherCollider)
	{
		if (PlayerActor.Instance.MyColliders.Colliders.ContainsKey(otherCollider.name))
		{
			IsInside = false;
		}
	}
}
