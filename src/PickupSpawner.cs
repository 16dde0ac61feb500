/*
 * Spawns pickups on a randomized timer while a non-tutorial game is being played, placing each at
 * the player's distance from the eye but at an angular offset from the player. Timing and angles
 * come from the PickupData entry indexed by the current difficulty. Game state changes drive it:
 * entering play from any state but pause subscribes to the player's death event and starts the
 * spawning coroutine, while moving to any state other than play, pause or settings stops it and
 * despawns the pickups it still tracks.
 */
using System;
using Advance.StateMachine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class PickupData
{
    /// <summary>
    /// When true the drawn offset is negated half the time, so pickups can appear on either side of
    /// the player.
    /// </summary>
    public bool IsRandomAngleSign = true;

    /// <summary>
    /// x and y are the minimum and maximum degrees away from the player's angle around the eye.
    /// </summary>
    public Vector2 MinMaxAnglesFromPlayer = new Vector2(30, 180);

    /// <summary>
    /// x and y bound, in seconds, the wait before the first spawn.
    /// </summary>
    public Vector2 MinMaxInitialSpawnTime = new Vector2(1f, 2f);

    /// <summary>
    /// x and y bound, in seconds, the wait between later spawns.
    /// </summary>
    public Vector2 MinMaxContinuousSpawnTime = new Vector2(3f, 5f);
}

public class PickupSpawner : MonoBehaviour
{
    public GameObject PickupPrefab;

    public bool OverrideSpawning = false;

    private List<Transform> _spawnedPickups = new List<Transform>();

    public List<PickupData> PickupDataPerDifficulty = new List<PickupData>();


	// Use this for initialization
	void Start()
    {
	    GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
	}

    void OnStateChanged(AbstractState oldState, AbstractState newState)
    {
        if (OverrideSpawning)
            return;

        //if we've started actually playing
        if (newState is PlayingGameState && !GameLogic.Instance.IsInTutorial)
        {
            // Resuming from pause skips this, so the death listener and coroutine are not added
            // again.
            if (!(oldState is PausedGameState))
            {
                PlayerActor.Instance.OnDied.AddListener(PlayerDied);

                StartCoroutine("SpawningPickupCoroutine");
            }
        }
        else if(!(newState is PausedGameState) && !(newState is SettingsGameState))
        {
            //if somehow we've stopped playing?
            StopCoroutine("SpawningPickupCoroutine");

            //time to remove all the pickups
            for (int i = 0; i < _spawnedPickups.Count; i++)
            {
                // Null or already inactive entries are skipped, so only pickups still active are
                // handed back to the pool.
                if (_spawnedPickups[i] != null && _spawnedPickups[i].gameObject.activeSelf)
                    AdvancePool.Instance.Despawn(_spawnedPickups[i]);
            }
            _spawnedPickups.Clear();
        }

    }

    IEnumerator SpawningPickupCoroutine()
    {
        // The timing data is read once per coroutine run, so a difficulty change only alters the
        // delays after the coroutine restarts.
        PickupData data = PickupDataPerDifficulty[(int) GameLogic.Instance.CurrentDifficulty];

        float timeToSpawn = UnityEngine.Random.Range(data.MinMaxInitialSpawnTime.x, data.MinMaxInitialSpawnTime.y);
        while (true)
        {
            yield return new WaitForSeconds(timeToSpawn);
            //spawn the pickup
            SpawnPickup(PickupPrefab);

            timeToSpawn = UnityEngine.Random.Range(data.MinMaxContinuousSpawnTime.x, data.MinMaxContinuousSpawnTime.y);
        }
    }

    void PlayerDied()
    {
        StopCoroutine("SpawningPickupCoroutine");
    }

    /// <summary>
    /// Spawns a pickup prefab around the eye, considering a certain angle given a difficulty
    /// </summary>
    /// <param name="prefab"></param>
    void SpawnPickup(GameObject prefab)
    {
        PickupData data = PickupDataPerDifficulty[(int)GameLogic.Instance.CurrentDifficulty];

        float distanceToFocalPoint = PlayerActor.Instance.RadiusToEye;
        float angleToEye = PlayerActor.Instance.AngleToEye;

        float angleOffset = UnityEngine.Random.Range(data.MinMaxAnglesFromPlayer.x, data.MinMaxAnglesFromPlayer.y);
        if(data.IsRandomAngleSign)
            angleOffset *= UnityEngine.Random.value < 0.5f ? -1 : 1;

        // With the player at 90 degrees and a drawn offset of 120 made negative, the pickup goes
        // at -30 degrees, 120 degrees clockwise from the player at the same radius.
        angleToEye += (angleOffset);

        //Get the spawn point
        Vector3 v3SpawnPoint = Eye.Instance.transform.position;
        v3SpawnPoint += new Vector3(distanceToFocalPoint * Mathf.Cos(angleToEye * Mathf.Deg2Rad), distanceToFocalPoint * Mathf.Sin(angleToEye * Mathf.Deg2Rad));

        //Spawn Point
        Transform spawnedTransform = AdvancePool.Instance.Spawn(prefab.transform, v3SpawnPoint, Quaternion.identity);
        // Passing true keeps the world position, so reparenting under the spawner does not move
        // the pickup.
        spawnedTransform.SetParent(transform, true);
        _spawnedPickups.Add(spawnedTransform);
    }
}
