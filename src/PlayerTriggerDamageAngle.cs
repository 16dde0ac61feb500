/*
 * Works like PlayerTriggerDamage, but a hit counts only when the player's angle to the eye is
 * inside AngleRange, or outside it when AngleRangeIsDangerous is false. The range is turned by
 * this object's z rotation.
 */
using UnityEngine;
using System.Collections;

public class PlayerTriggerDamageAngle : MonoBehaviour
{
	public bool AngleRangeIsDangerous;
	public Vector2 AngleRange = new Vector2(0, 0); //Min max, let player go to these areas to avoid damage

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
			float playerAngle = PlayerActor.Instance.AngleToEye; // [-180, 180]
            Vector2 usedAngleRange = AngleRange + transform.rotation.eulerAngles.z * Vector2.one;
			// Wraps both ends into [-180, 180]. Example: AngleRange (-30, 30) at z 350 gives (320,
			// 380), which becomes (-40, 20).
			if(usedAngleRange.x > 180)
			{
				usedAngleRange.x -= 360;
			}
			else if(usedAngleRange.x < -180)
			{
				usedAngleRange.x += 360;
			}

			if (usedAngleRange.y > 180)
			{
				usedAngleRange.y -= 360;
			}
			else if (usedAngleRange.y < -180)
			{
				usedAngleRange.y += 360;
			}

			if(playerAngle < -180)
			{
				playerAngle += 360;
			}
			else if(playerAngle > 180)
			{
				playerAngle -= 360;
			}

			// A range crossing ±180 ends with x above y; lowering x by 360 keeps x < y. For
			// example, (170, -170) becomes (-190, -170).
			if(usedAngleRange.x > usedAngleRange.y)
			{
				usedAngleRange.x -= 360;
			}

			// For positive player angles the range moves up a turn, and the player too if still
			// below it. Example: range (-40, 20) and player 10 give range (320, 380) and player
			// 370, which is inside.
			if(playerAngle > 0)
			{
				usedAngleRange += 360 * Vector2.one;
				if(usedAngleRange.x > playerAngle)
				{
					playerAngle += 360;
				}
			}

			bool isInRangeAngleRange = playerAngle > usedAngleRange.x && playerAngle < usedAngleRange.y;
			if((isInRangeAngleRange && AngleRangeIsDangerous)
				|| (!isInRangeAngleRange && !AngleRangeIsDangerous)
				)
			{
				_currentTriggerEnterTimeout = TriggerEnterTimeout;
				PlayerActor.Instance.Hit(Damage);
            }
		}
		if (IsDespawningOnTrigger)
		{
			StopCoroutine("QuietlyDespawn");
			AdvancePool.Instance.Despawn(transform);
		}
	}
}
