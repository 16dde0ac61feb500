/*
 * Plays the particle system, looked up on this object if unassigned, on each spawn, and stops and
 * clears it with its children on despawn so a reused copy shows no leftover particles.
 */
using UnityEngine;

public class ParticleSystemSpawnControl : MonoBehaviour
{
	public ParticleSystem ParticleSystem;
	
	void OnSpawned()
	{
		if(ParticleSystem == null)
		{
			ParticleSystem = GetComponent<ParticleSystem>();
		}
		
		if(ParticleSystem != null)
		{
			ParticleSystem.Play(true);
		}
	}
	
	void OnDespawned()
	{
		if(ParticleSystem == null)
		{
			ParticleSystem = GetComponent<ParticleSystem>();
		}
		
		if(ParticleSystem != null)
		{
			ParticleSystem.Stop(true);
			ParticleSystem.Clear(true);
		}
	}
}
