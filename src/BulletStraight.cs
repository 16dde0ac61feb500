/*
 * Keeps a bullet moving along its transform's right axis at Velocity, writing the rigidbody
 * velocity only when it has drifted by more than 0.1.
 */
using UnityEngine;
using Advance.StateMachine;

public class BulletStraight : BulletBase
{
	public override void StateUpdate()
	{
		base.StateUpdate();

		Vector2 vel = MyBulletActor.MyTransform.right * Velocity;

		if ((MyBulletActor._myRigidbody2D.velocity - vel).magnitude > 0.1f)
		{
			MyBulletActor._myRigidbody2D.velocity = vel;
		}
	}
}
