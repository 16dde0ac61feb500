/*
 * Runs a list of shooting phases on a coroutine after an initial delay, firing bullet prefabs at
 * spawn data taken from each phase's composite data. A phase runs Repetitions times; each time it
 * waits its start delay, fires its volleys and waits its end delay. The phase index then advances
 * modulo the phase count, and without IsRepeatingPhases the run stops once the index wraps back to
 * 0. Each bullet spawn is deferred in its own coroutine, wrapped in a Job and held in _jobs until
 * it completes. With IsReactingOnPlayer set, the player's OnDied event stops the phase coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrefabSpawnerAdvanced : MonoBehaviour {
	
	public bool IsRepeatingPhases;
	
	/// <summary>
	/// Reduced modulo the phase count before use, so 5 with 3 phases starts at phase 2.
	/// </summary>
	public int StartFromShootingPhaseIndex;

	public bool IsReactingOnPlayer;
	public bool IsRequiringPlayerToFire = true;

	public float InitialFireDelay = 1f;

	private ShootingPhase _currentShootingPhase;
	private int _currentShootingPhaseIndex;
	
	public List<ShootingPhase> ShootingPhases = new List<ShootingPhase>();
	private List<Job> _jobs = new List<Job>();
	
	public int CurrentShootingPhaseIndex {
		get { return _currentShootingPhaseIndex; }
	}

	void Start () {
		if (IsReactingOnPlayer) {
			PlayerActor.Instance.OnDied.AddListener(StopShooting);
		}

		StartShooting();
	}
	
	void StartShooting () {
		// Stopping first keeps a second call from running two phase loops at once. The string form
		// of StartCoroutine is what lets StopCoroutine find this coroutine by name.
		StopShooting();
		StartCoroutine("ShootingPhasesCoroutine");
	}
	
	void StopShooting () {
		StopCoroutine("ShootingPhasesCoroutine");
	}
	
	IEnumerator ShootingPhasesCoroutine() {
		yield return new WaitForSeconds(InitialFireDelay);

		_currentShootingPhaseIndex = StartFromShootingPhaseIndex;


		if (ShootingPhases == null || ShootingPhases.Count == 0) {
			yield break;
		}
		
		// Wraps an out-of-range start index, for example 7 with 4 phases gives 3.
		_currentShootingPhaseIndex = _currentShootingPhaseIndex % ShootingPhases.Count;

		Debug.Log("Prefab Spawner Advanced - Shooting");
		_currentShootingPhase = ShootingPhases[_currentShootingPhaseIndex];
		
		while (true) {
			if (_currentShootingPhase.IsShooting) {
				
				for (int i = 0; i < _currentShootingPhase.Repetitions; i++) {
					
					if (_currentShootingPhase.StartDelay > 0.0001f) {
						yield return new WaitForSeconds(_currentShootingPhase.StartDelay);
					}

					for (int v = 0; v < _currentShootingPhase.Volleys; v++) {
						Fire(_currentShootingPhase.IsShootingToPlayer);

						// There is no wait after the last volley, so with 3 volleys and a
						// ShootDelay of 0.2 a repetition fires at 0, 0.2 and 0.4 s after its start
						// delay.
						if (v < _currentShootingPhase.Volleys - 1) {
							yield return new WaitForSeconds(_currentShootingPhase.ShootDelay);
						}
					}
					
					if (_currentShootingPhase.EndDelay > 0.0001f) {
						yield return new WaitForSeconds(_currentShootingPhase.EndDelay);
					}
				}
			}
			else {
				// A silent phase waits as long as its start and end delays would take: 3
				// repetitions with 0.5 and 1 gives 4.5 s, and ShootDelay is not counted.
				yield return new WaitForSeconds(
					_currentShootingPhase.Repetitions * 
					(_currentShootingPhase.StartDelay + _currentShootingPhase.EndDelay)
				);
			}
			
			_currentShootingPhaseIndex = (_currentShootingPhaseIndex + 1) % ShootingPhases.Count;
			_currentShootingPhase = ShootingPhases[_currentShootingPhaseIndex];
			
			// With a start index of 2 out of 4 phases and no repeating, phases 2 and 3 run, and
			// then the wrap to 0 ends the loop.
			if (!IsRepeatingPhases && _currentShootingPhaseIndex == 0) {
				break;
			}
			
			// Waits one frame between phases, even when a phase has no delays.
			yield return null;
		}
		
		
		yield return null;
	}
	
	void Fire(bool isShootingToPlayer = false) {
		// When a player is required, a missing or dead player skips the whole volley and logs an
		// error.
		if (IsRequiringPlayerToFire) {
			if (PlayerActor.Instance == null || PlayerActor.Instance.IsDead) {
				Debug.LogError("Fire while no player!");
				return;
			}
		}

		BulletSpawnData[] data = _currentShootingPhase.CompositeData.GetData(transform);
		// Average seconds per frame since the level loaded: 10 s over 600 frames gives about
		// 0.0167.
		float deltaTime = Time.timeSinceLevelLoad / Time.frameCount;
		
		for (int i = 0; i < data.Length; i++) {
			
			float angle = Mathf.Rad2Deg * Mathf.Atan2(data[i].Direction.y, data[i].Direction.x);
			if (isShootingToPlayer) {
				// Turns the spawn direction toward the player by adding AngleToEye and subtracting
				// this object's own z rotation.
				angle += PlayerActor.Instance.AngleToEye;
				angle -= transform.rotation.eulerAngles.z;

				// An even count of equally spaced directions is shifted by half a step of 180 /
				// count degrees, for example 45 degrees for 4 directions.
				if (_currentShootingPhase.CompositeData.DirectionCount % 2 == 0 &&
				    _currentShootingPhase.CompositeData.IsUsingSameAngleBetweenDirections) {
					angle += 180f / _currentShootingPhase.CompositeData.DirectionCount;
				}
			}
			Quaternion rotation = Quaternion.Euler(0f, 0f, angle);

			// Estimates how many frames the spawn delay spans at the average frame time.
			int frames = Mathf.RoundToInt(data[i].SpawnDelay / deltaTime);
			Job j = Job.Make(SpawnDelayed(_currentShootingPhase.BulletPrefab, data[i].Position, rotation, data[i].SpawnDelay, frames, data[i].Velocity, _currentShootingPhase.BulletSizeScale, _currentShootingPhase.IsOverridingBulletColor, _currentShootingPhase.BulletOverrideColor));
			// Each job removes itself from _jobs when it completes. The lambda reads j after it
			// has been assigned.
			j.OnJobCompleted += (b) => { _jobs.Remove(j); };
			_jobs.Add(j);
		}
		
	}
	
	IEnumerator SpawnDelayed(Transform BulletPrefab, Vector3 position, Quaternion rotation, float timeDelay, int frames, float velocity, float size, bool isOverridingColor, Color overrideColor) {
		
		// Counts the delay in frames of 0.02 s each, so a delay of 0.1 s waits 5 frames whatever
		// the real frame rate.
		int estimatedFramesOfTimeDelay = Mathf.RoundToInt(timeDelay / 0.02f);
		
		for (int i = 0; i < estimatedFramesOfTimeDelay; i++) {
			yield return null;
		}
		
		Transform t = AdvancePool.Instance.Spawn(BulletPrefab, position, rotation);
		t.parent = ParticleParent.Instance.transform;

		// A velocity of 0 or below leaves each BulletBase with its own velocity.
		if (velocity > 0.000001f) {
			BulletBase[] bullets = t.GetComponentsInChildren<BulletBase>();
			foreach (BulletBase b in bullets) {
				b.Velocity = velocity;
			}
		}

		BulletActor ba = t.GetComponent<BulletActor>();
		if (ba != null) {
			if (isOverridingColor && ba.MyRenderer != null) {
				ba.MyRenderer.color = overrideColor;
			}

			// The scale comes from the prefab and not the pooled instance, so repeated spawns from
			// the pool don't compound it.
			t.localScale = BulletPrefab.localScale * size;

			// Records this spawner as the bullet's source.
			ba.SourcePosition = transform.position;
			ba.SourceTransform = transform;
		}
	}
}
