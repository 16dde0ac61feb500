/*
 * Zeroes a non-kinematic 3D body's velocity and spin on despawn, looking the body up on this
 * object when it is unassigned.
 */
using UnityEngine;

public class RigidbodySpawnControl : MonoBehaviour 
{
	public Rigidbody Rigidbody;
	
	void OnDespawned()
	{
		if(Rigidbody == null)
		{
			Rigidbody = GetComponent<Rigidbody>();
		}
		
		if(Rigidbody != null && Rigidbody.isKinematic == false)
		{
			Rigidbody.velocity = Vector3.zero;
			Rigidbody.angularVelocity = Vector3.zero;
		}
	}
}
