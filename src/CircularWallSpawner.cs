/*
 * Spawns WallPrefab from the pool at this object's position every SpawnDelayTime seconds, using a
 * rotation from a random walk, from the local rotation or from the world rotation. When subscribed
 * to the player, it stops spawning on death and restarts the loop on respawn. The elapsed-time
 * counter is kept between restarts.
 */
using UnityEngine;
using System.Collections;

public class CircularWallSpawner : MonoBehaviour
{
	public Transform WallPrefab;
	public float SpawnDelayTime = 1.0f;

	private float _currentTime = 0;

	private Transform MyTransform;

	public bool IsRotationLocal = false;

	public float InitialDelay = 0.0f;

	public bool IsRotationCustom;
	public float InitialRotation = 0.0f;
	public Vector2 RandomRotationOffset = new Vector2(60, 120);

	public bool IsReactingOnPlayer = true;

	private void Start()
	{
		if(IsReactingOnPlayer)
		{
			PlayerActor.Instance.OnDied.AddListener(OnPlayerDied);
			PlayerActor.Instance.OnSpawned.AddListener(OnPlayerSpawned);
		}
			
		MyTransform = transform;

		// Starting the counter at SpawnDelayTime minus InitialDelay makes the first wall appear
		// once InitialDelay has passed; with no initial delay it appears on the first frame after
		// start.
		_currentTime = SpawnDelayTime - InitialDelay;
		StartCoroutine("SpawnWalls");
	}

	private void OnPlayerDied()
	{
		Debug.Log("Player died");
		StopCoroutine("SpawnWalls");
	}

	private void OnPlayerSpawned()
	{
		Debug.Log("Player spawned");
		StopCoroutine("SpawnWalls");
		StartCoroutine("SpawnWalls");
	}

	private IEnumerator SpawnWalls()
	{
		while (true)
		{
			_currentTime += Time.deltaTime;
			if (_currentTime > SpawnDelayTime)
			{
				Quaternion rotation = Quaternion.identity;
				if (IsRotationCustom)
				{
					rotation = Quaternion.Euler(0, 0, InitialRotation);
					// The next wall's angle steps by a random amount in a random direction; with a
					// range of 60 to 120, each step is 60 to 120 degrees either way.
					InitialRotation += Mathf.Sign(Random.value - 0.5f) * Random.Range(RandomRotationOffset.x, RandomRotationOffset.y);
				}
				else if (IsRotationLocal)
				{
					rotation = MyTransform.localRotation;
				}
				else
				{
					rotation = MyTransform.rotation;
				}

				// Subtracting the period instead of zeroing the counter carries leftover time into
				// the next wait, so spawns keep an even rhythm over varying frame times.
				_currentTime -= SpawnDelayTime;
				AdvancePool.Instance.Spawn(WallPrefab, MyTransform.position, rotation);
			}
			yield return null;
		}
	}
}
