/*
 * On despawn, zeroes the 2D body's linear and angular velocity unless it is kinematic, so a reused
 * copy starts at rest.
 */
using UnityEngine;

public class Rigidbody2DSpawnControl : MonoBehaviour
{
	public Rigidbody2D Rigidbody2D;
	
	void OnDespawned()
	{
		if(Rigidbody2D == null)
		{
			Rigidbody2D = GetComponent<Rigidbody2D>();
		}
		
		if(Rigidbody2D != null && Rigidbody2D.isKinematic == false)
		{
			Rigidbody2D.velocity = Vector2.zero;
			Rigidbody2D.angularVelocity = 0f;
		}
	}
}
