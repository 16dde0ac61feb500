/*
 * Hits the player when one of the player's colliders enters this trigger. It can also restart the
 * nearest Tentacle ancestor's touch timer and spawn an effect at the player.
 */
using UnityEngine;

public class Paw : MonoBehaviour
{
	public Tentacle MyTentacle;
	public int Damage;
	public Transform PlayerTouchPrefab;

	public bool IsResetingTentacleCollisionTimer = true;

	void Start()
	{
		// Climbs from the parent upward, so the nearest Tentacle wins; if none is found,
		// MyTentacle stays null.
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			MyTentacle = t.GetComponent<Tentacle>();
			if (MyTentacle != null)
			{
				break;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D otherCollider)
	{
		Debug.Log("Player pwned");
		if (PlayerActor.Instance.MyColliders.Colliders.ContainsKey(otherCollider.name))
		{
			PlayerActor.Instance.Hit(Damage);
			if (IsResetingTentacleCollisionTimer && MyTentacle != null)
			{
				MyTentacle.LastPlayerTouchTime = Time.realtimeSinceStartup;
			}

			if (PlayerTouchPrefab != null)
			{
				Instantiate<Transform>(PlayerTouchPrefab, PlayerActor.Instance.MyTransform.position, Quaternion.identity);
			}
		}
	}
}
