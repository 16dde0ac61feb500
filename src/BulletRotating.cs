/*
 * Moves a bullet outward from its spawn point along an angle that either turns at a fixed rate or
 * steers toward the player as seen from the Eye. StateUpdate places the body at InitialPosition
 * plus the current direction times Velocity times Duration, so the position comes from the angle
 * and the elapsed time rather than from summed steps. A change of angle therefore swings the whole
 * path around the spawn point. OnSpawned sets the starting angle from the actor's InitialRight and
 * sets it again one frame later. The body can also be turned to face the way it actually moved.
 */
using UnityEngine;
using System.Collections;

public class BulletRotating : BulletBase
{
	public float RadialVelocity = 10.0f;
	public bool IsTrackingPlayer = false;
	public bool IsTrackingLinear = true;
	public float TrackingAngleTimeScale = 1.0f;

	[SerializeField] private float _currentAngle = 0.0f;

	public bool IsRotatingInMovementDirection = false;

	private Vector3 lastPosition;

	private void OnSpawned()
	{
		lastPosition = MyBulletActor.transform.position;

		_duration = 0;

		if (IsTrackingPlayer && !IsTrackingLinear)
		{
			_currentAngle = Mathf.Rad2Deg * Mathf.Atan2(MyBulletActor.InitialRight.y, MyBulletActor.InitialRight.x);
		}
		else
		{
			_currentAngle = Mathf.Rad2Deg * Mathf.Atan2(MyBulletActor.InitialRight.y, MyBulletActor.InitialRight.x);
		}

		// The same reset runs again after one frame, so the angle reflects InitialRight as it
		// stands then.
		StartCoroutine(DelayedSample());
	}

	private IEnumerator DelayedSample()
	{
		yield return null;

		_duration = 0;

		if (IsTrackingPlayer && !IsTrackingLinear)
		{
			_currentAngle = Mathf.Rad2Deg * Mathf.Atan2(MyBulletActor.InitialRight.y, MyBulletActor.InitialRight.x);
		}
		else
		{
			_currentAngle = Mathf.Rad2Deg * Mathf.Atan2(MyBulletActor.InitialRight.y, MyBulletActor.InitialRight.x);
		}
	}

	public override void StateUpdate()
	{
		base.StateUpdate();

		var initialAngle = Mathf.Rad2Deg * Mathf.Atan2(MyBulletActor.InitialRight.y, MyBulletActor.InitialRight.x);
initialAngle = 0;

		float appliedAngle = 0.0f;

		if (IsTrackingPlayer)
		{
			var playerVector = PlayerActor.Instance.MyTransform.position - Eye.Instance.MyTransform.position;
			var targetAngle = Mathf.Rad2Deg * Mathf.Atan2(playerVector.y, playerVector.x);
			var bulletVector = MyBulletActor.MyTransform.position - Eye.Instance.MyTransform.position;
			var currentBulletAngle = Mathf.Rad2Deg * Mathf.Atan2(bulletVector.y, bulletVector.x);

			// Brings the two angles within 180 degrees of each other; a bullet at 170 and a target
			// at -170 become -190 and -170, a gap of 20 rather than 340.
			if (currentBulletAngle - targetAngle > 180.0f)
			{
				currentBulletAngle -= 360f;
			}
			else if (targetAngle - currentBulletAngle > 180.0f)
			{
				targetAngle -= 360f;
			}

			if (IsTrackingLinear)
			{
				var rotation = RadialVelocity * Time.deltaTime * Mathf.Sign(targetAngle - currentBulletAngle);

				// Turns only when the step would not overshoot and the gap exceeds 5 degrees,
				// which keeps the angle from jittering around the target; the gap is measured from
				// the bullet's position around the Eye, while the step goes to its travel angle.
				if (Mathf.Abs(rotation) <= Mathf.Abs(targetAngle - currentBulletAngle) && Mathf.Abs(targetAngle - currentBulletAngle) > 5.0f)
				{
					_currentAngle += rotation;
				}

				appliedAngle = _currentAngle + initialAngle;
			}
			else
			{
				// Wraps the target against the travel angle, so the Lerp takes the short way
				// round.
				if (targetAngle - _currentAngle > 180.0f)
				{
					targetAngle -= 360f;
				}
				else if (_currentAngle - targetAngle > 180.0f)
				{
					targetAngle += 360f;
				}

				// Lerp with deltaTime times the scale closes a fixed share of the remaining gap
				// each frame, so the turn slows as the angle nears the target.
				_currentAngle = Mathf.Lerp(_currentAngle, targetAngle, Time.deltaTime * TrackingAngleTimeScale);

				appliedAngle = _currentAngle;
			}
		}
		else
		{
			_currentAngle += RadialVelocity * Time.deltaTime;
			appliedAngle = _currentAngle + initialAngle;
		}

		if (IsRotatingInMovementDirection)
		{
			var movementVector = MyBulletActor.MyTransform.position - lastPosition;

			// Very small moves are skipped, so Atan2 never sees a near-zero vector and
			// lastPosition only moves forward when the body has actually moved.
			if (movementVector.magnitude > 0.000001f)
			{
				var targetAngle = Mathf.Rad2Deg * Mathf.Atan2(movementVector.y, movementVector.x);

				MyBulletActor._myRigidbody2D.MoveRotation(targetAngle);

				lastPosition = MyBulletActor.MyTransform.position;
			}
		}

		var angleVector = Quaternion.Euler(0, 0, appliedAngle) * Vector3.right;
angleVector = new Vector3(Mathf.Cos(Mathf.Deg2Rad * appliedAngle), Mathf.Sin(Mathf.Deg2Rad * appliedAngle), 0);
		// The distance grows with Duration, so at a Velocity of 5 the bullet is 10 units out after
		// 2 seconds, whatever the angle did before.
		var targetPosition = MyBulletActor.InitialPosition + angleVector * Velocity * Duration;
		MyBulletActor._myRigidbody2D.MovePosition(targetPosition);
	}
}
