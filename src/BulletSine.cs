/*
 * Moves a bullet along its initial right axis at Velocity while swaying it along its initial up
 * axis on a sine wave. Amplitude, frequency and phase are each fixed or picked at random once per
 * spawn. The position is recomputed from Duration every update instead of being stepped, and the
 * body can be turned to face the way it moved.
 */
using UnityEngine;
using Advance.StateMachine;

public class BulletSine : BulletBase
{
	public float Amplitude = 1.0f;
	public float Period = 2.0f;

	public float Offset;
	public bool IsRandomOffset;
	public Vector2 RandomOffset = new Vector2(-90, 90);

	private float applyOffset;
	public bool IsRandomAmp;
	public Vector2 RandomAmp = new Vector2(1, 2);
	private float applyAmp;
	public bool IsRandomPeriod;
	public Vector2 RandomPeriod = new Vector2(2, 3);
	private float applyPeriod;

	public bool IsRotatingInMovementDirection = false;

	private Vector3 lastPosition;

	private void OnSpawned()
	{
		lastPosition = MyBulletActor.transform.position;

		if (IsRandomAmp)
		{
			// Random.Range with floats can return either end, so a range of 1 to 2 gives any
			// amplitude from 1 to 2 inclusive.
			applyAmp = Random.Range(RandomAmp.x, RandomAmp.y);
		}
		else
		{
			applyAmp = Amplitude;
		}

		if (IsRandomPeriod)
		{
			applyPeriod = Random.Range(RandomPeriod.x, RandomPeriod.y);
		}
		else
		{
			applyPeriod = Period;
		}

		if (IsRandomOffset)
		{
			applyOffset = Random.Range(RandomOffset.x, RandomOffset.y);
		}
		else
		{
			applyOffset = Offset;
		}
	}

	public override void OnStateStart(AbstractState lastState)
	{
		base.OnStateStart(lastState);

		// Refreshing the last position when the state starts keeps the first facing from being
		// taken from a stale spot.
		lastPosition = MyBulletActor.transform.position;
	}

	public override void StateUpdate()
	{
		base.StateUpdate();

		var curPos = MyBulletActor.InitialPosition + MyBulletActor.InitialRight * Velocity * Duration;
		// applyPeriod multiplies seconds inside the sine, so it acts as a rate in radians per
		// second; a value of 2 completes a sway in about 3.14 seconds. The offset is given in
		// degrees and converted to radians here.
		curPos += MyBulletActor.InitialUp*applyAmp*Mathf.Sin(Duration*applyPeriod + Mathf.Deg2Rad * applyOffset);
		MyBulletActor._myRigidbody2D.MovePosition(curPos);

		if (IsRotatingInMovementDirection)
		{
			var movementVector = MyBulletActor.MyTransform.position - lastPosition;

			if (movementVector.magnitude > 0.000001f)
			{
				var targetAngle = Mathf.Rad2Deg * Mathf.Atan2(movementVector.y, movementVector.x);

				MyBulletActor._myRigidbody2D.MoveRotation(targetAngle);

				lastPosition = MyBulletActor.MyTransform.position;
			}
		}
	}
}
