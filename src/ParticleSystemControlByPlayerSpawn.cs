/*
 * Enables the particle system's emission when the player spawns, disables it when the player dies,
 * and enables it at start if the player is alive.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemControlByPlayerSpawn : MonoBehaviour
{
	private ParticleSystem _myParticleSystem;

	// Use this for initialization
	void Start()
	{
		_myParticleSystem = GetComponent<ParticleSystem>();
		PlayerActor.Instance.OnSpawned.AddListener(OnPlayerSpawned);
		PlayerActor.Instance.OnDied.AddListener(OnPlayerDied);

		// The listeners only catch later events, so a player already alive is handled directly.
		if (!PlayerActor.Instance.IsDead)
		{
			OnPlayerSpawned();
		}
	}

	void OnPlayerSpawned()
	{
		_myParticleSystem.enableEmission = true;
	}

	void OnPlayerDied()
	{
		_myParticleSystem.enableEmission = false;
	}
}
