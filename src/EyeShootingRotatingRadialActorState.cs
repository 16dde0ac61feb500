/*
 * Runs a boss eye's attack while its state is active. Starting the state launches up to three
 * coroutines: one steps through shooting phases that fire radial bullet volleys, one turns the
 * eye's z rotation through rotation phases, and one cycles player-radius phases. Ending the state
 * stops all of them. Each bullet spawns after its own delay inside a Job, which stays in _jobs
 * until it completes. Spawned bullets raise _activeBulletCount and their death lowers it.
 * GetStartTimeOfPhaseIndex and GetRotationAtTime predict timing and angle without running the
 * coroutines.
 */
using Advance.AssetData;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Advance.StateMachine;

public class EyeShootingRotatingRadialActorState : ActorState
{
	[HideInInspector]
	public List<ShootingPhase> ShootingPhaseMetadata = new List<ShootingPhase>();
	public float TotalShootingDuration;
	/// <summary>
	/// Seconds the shooting coroutine waits before its first phase; also the base offset that
	/// GetStartTimeOfPhaseIndex adds.
	/// </summary>
	public float InitialFireDelay = 1;
	/// <summary>
	/// Phase the shooting coroutine starts from; it must be a valid index into ShootingPhases.
	/// Shooting stops once the index wraps back to 0, so phases before this index are not fired.
	/// </summary>
	public int StartFromShootingPhaseIndex;
	public List<ShootingPhase> ShootingPhases = new List<ShootingPhase>();
	private ShootingPhase _currentShootingPhase;
	private int _currentShootingPhaseIndex = 0;
	public int CurrentShootingPhaseIndex { get { return _currentShootingPhaseIndex; } }

	/// <summary>
	/// Delayed bullet spawns still pending. Each job removes itself when it completes, and
	/// OnStateEnd kills whatever is left.
	/// </summary>
	private List<Job> _jobs = new List<Job>();

	/// <summary>
	/// Sums InitialFireDelay, the requested phase's StartDelay and the full length of every earlier
	/// phase; an index out of range gives 0. Example: InitialFireDelay 1, phase 0 with Repetitions
	/// 2, Volleys 3, ShootDelay .1, EndDelay .5, StartDelay 0, and phase 1 with StartDelay .2,
	/// gives 1 + .2 + 2 * (2 * .1 + .5) = 2.6 for index 1.
	/// </summary>
	public float GetStartTimeOfPhaseIndex(int index)
	{
		if(index < 0 || index >= ShootingPhases.Count)
		{
			return 0;
		}
		float totalDelay = InitialFireDelay + ShootingPhases[index].StartDelay;
		for (int i = 0; i < index; i++)
		{
			totalDelay += ShootingPhases[i].Repetitions * ((ShootingPhases[i].Volleys - 1) * ShootingPhases[i].ShootDelay + ShootingPhases[i].EndDelay);
			totalDelay += ShootingPhases[i].Repetitions * ShootingPhases[i].StartDelay;
		}
		return totalDelay;
	}

	public List<FloatChangeData> EyeRotatePhases = new List<FloatChangeData>();
	public float InitialRotationDelay;
	private int _currentEyeRotationPhaseIndex;

	/// <summary>
	/// Starts from the current z angle and walks the phases cyclically, subtracting each Duration.
	/// Every whole phase is applied in full; the phase in which time runs out is applied only for
	/// the remainder. Example: delay 1, durations 2 and 3, time 4.5: 3.5 remains, phase 0 is
	/// applied for 2s, then phase 1 for 1.5s.
	/// </summary>
	public float GetRotationAtTime(float time)
	{
		if (EyeRotatePhases == null || EyeRotatePhases.Count == 0)
		{
			return 0;
		}
		
		time -= InitialRotationDelay;
		if (time <= 0)
		{
			return 0;
		}
		
		float result = transform.rotation.eulerAngles.z;
		
		int i = 0;
		while (time > 0)
		{
			float currentDuration = time;
			FloatChangeData rotatePhase = EyeRotatePhases[i];
			i = (i + 1) % EyeRotatePhases.Count;
			time -= rotatePhase.Duration;
			if (time <= 0)
			{
				result = rotatePhase.GetValueChange(result, currentDuration, 30);
				break;
			}
			result = rotatePhase.GetValueChange(result, rotatePhase.Duration, 30);
		}
		return result;
	}

	public List<FloatChangeData> PlayerRadiusPhases = new List<FloatChangeData>();
	public float InitialRadiusPhasesDelay;
	private int _currentPlayerRadiusPhaseIndex;

	/// <summary>
	/// After the initial delay, each frame sets the z rotation from the current phase's value at
	/// the elapsed time, then moves to the next phase cyclically. Reset is called before each phase
	/// starts.
	/// </summary>
	private IEnumerator EyeRotatePhasesCoroutine()
	{
		yield return new WaitForSeconds(InitialRotationDelay);
		_currentEyeRotationPhaseIndex = 0;
		FloatChangeData currentEyeRotationPhase = EyeRotatePhases[_currentEyeRotationPhaseIndex];
		while (true)
		{
			// Time scale under 0.01 counts as paused: the coroutine yields a frame without adding
			// time, so the rotation freezes.
			if (Time.timeScale < 0.01f)
			{
				yield return null;
				continue;
			}
			
			float currentTime = 0;
			currentEyeRotationPhase.Reset();
			while (currentTime < currentEyeRotationPhase.Duration)
			{
				if (Time.timeScale < 0.01f)
				{
					yield return null;
					continue;
				}
				
				float angle = currentEyeRotationPhase.GetValue(currentTime, transform.rotation.eulerAngles.z);
				transform.rotation = Quaternion.Euler(0, 0, angle);
				currentTime += Time.deltaTime;
				yield return null;
			}
			_currentEyeRotationPhaseIndex = (_currentEyeRotationPhaseIndex + 1) % EyeRotatePhases.Count;
			currentEyeRotationPhase = EyeRotatePhases[_currentEyeRotationPhaseIndex];
		}
	}

	/// <summary>
	/// A non-shooting phase only waits Repetitions * (StartDelay + EndDelay). A shooting phase, on
	/// each repetition, runs StartDelay, then fires Volleys times with ShootDelay between volleys
	/// (none after the last), then runs EndDelay. Example: Repetitions 2, Volleys 3, ShootDelay .1,
	/// EndDelay .5 takes 1.4s.
	/// </summary>
	private IEnumerator ShootingPhasesCoroutine()
	{
		yield return new WaitForSeconds(InitialFireDelay);
		_currentShootingPhaseIndex = StartFromShootingPhaseIndex;
		_currentShootingPhase = ShootingPhases[_currentShootingPhaseIndex];
		while (true)
		{
			if (!_currentShootingPhase.IsShooting)
			{
				yield return new WaitForSeconds(_currentShootingPhase.Repetitions * (_currentShootingPhase.StartDelay + _currentShootingPhase.EndDelay));
			}
			else
			{
				for (int i = 0; i < _currentShootingPhase.Repetitions; i++)
				{
					// Near-zero delays are skipped so they cost no extra frame.
					if (_currentShootingPhase.StartDelay > 0.000001f)
					{
						yield return new WaitForSeconds(_currentShootingPhase.StartDelay);
					}

					for (int v = 0; v < _currentShootingPhase.Volleys; v++)
					{
						Fire(_currentShootingPhase.IsShootingToPlayer);
						if (v < _currentShootingPhase.Volleys - 1)
						{
							yield return new WaitForSeconds(_currentShootingPhase.ShootDelay);
						}
					}

					if (_currentShootingPhase.EndDelay > 0.000001f)
					{
						yield return new WaitForSeconds(_currentShootingPhase.EndDelay);
					}
				}
			}
			_currentShootingPhaseIndex = (_currentShootingPhaseIndex + 1) % ShootingPhases.Count;
			_currentShootingPhase = ShootingPhases[_currentShootingPhaseIndex];
			// Wrapping back to index 0 ends shooting after one pass through the list;
			// WaitForLastBullet then polls until no spawned bullet is alive.
			if (_currentShootingPhaseIndex == 0)
			{
				StartCoroutine("WaitForLastBullet");
				break;
			}
		}
	}

	private void GenerateRandomShootingPhase()
	{
		ShootingPhase sp = new ShootingPhase();
		sp.AngleCoverage = Random.Range(.3f, 1);
		sp.VolleyCoverage = Random.Range(.5f, 1);
		sp.CalculateRandomAngleCoverage(5, 10, 2, 8);
		
		float halfScreenLongerSize = Mathf.Max(CameraUtility.OrthoCameraScreenToWorldSpaceWidth(Camera.main), CameraUtility.OrthoCameraScreenToWorldSpaceHeight(Camera.main)) * .5f;
		sp.GenerateRandomVolleyCoverage(halfScreenLongerSize, 2, 8, 20, 35);

		sp.CompositeData = new BulletRadialOffsetCompositeData();
		sp.Repetitions = 1;

		sp.BulletPrefab = ShootingPhases[0].BulletPrefab;

		sp.CompositeData.IsUsingSameAngleBetweenDirections = true;
		sp.CompositeData.IsOffsetingHalfVelocity = false;

		sp.CompositeData.SpawnDelayBetweenBullets = .02f * Random.Range(0, 2) * Random.Range(0, 4) * Random.Range(0, 9);
		sp.BulletOverrideColor = new Color(Random.Range(0.3f, 1), Random.Range(0.3f, 1), Random.Range(0.3f, 1), 1);
		sp.IsOverridingBulletColor = true;

		ShootingPhases.Add(sp);
	}

	/// <summary>
	/// Coroutines are started by name so OnStateEnd can stop them by the same names. An inactive
	/// object returns early, since it can't run coroutines. Empty phase lists skip their coroutine
	/// and only log.
	/// </summary>
	public override void OnStateStart(AbstractState lastState)
	{
		base.OnStateStart(lastState);
		if(!gameObject.activeSelf)
		{
			return;
		}

		if (ShootingPhases == null || ShootingPhases.Count == 0)
		{
			Debug.LogError("Shooting phases are empty!");
		}
		else
		{
			StartCoroutine("ShootingPhasesCoroutine");
		}

		if (EyeRotatePhases == null || EyeRotatePhases.Count == 0)
		{
			Debug.LogWarning("Eye rotate phases are empty!");
		}
		else
		{
			StartCoroutine("EyeRotatePhasesCoroutine");
		}

		BackgroundManager bm = FindObjectOfType<BackgroundManager>();
		if (bm != null)
		{
			bm.StartBackgroundAnimation();
		}

		if (PlayerRadiusPhases == null || PlayerRadiusPhases.Count == 0)
		{
			return;
		}
		StartCoroutine("PlayerRadiusPhasesCoroutine");
	}

	/// <summary>
	/// Kills the pending spawn jobs, so no bullet from this state appears after it ends. Bullets
	/// already spawned stay.
	/// </summary>
	public override void OnStateEnd(AbstractState nextState)
	{
		base.OnStateEnd(nextState);
		if (!gameObject.activeSelf)
		{
			return;
		}
		StopCoroutine("WaitForLastBullet");
		StopCoroutine("ShootingPhasesCoroutine");
		foreach (Job job in _jobs)
		{
			job.Kill();
		}

		StopCoroutine("EyeRotatePhasesCoroutine");
		StopCoroutine("PlayerRadiusPhasesCoroutine");
		
		BackgroundManager bm = FindObjectOfType<BackgroundManager>();
		if (bm != null)
		{
			bm.StopBackgroundAnimation();
		}
	}

	private IEnumerator WaitForLastBullet()
	{
		while (_activeBulletCount > 0)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Serialized so the live count shows in the Inspector.
	/// </summary>
	[SerializeField]
	private int _activeBulletCount;
	/// <summary>
	/// Fires nothing, and logs an error, when no live player exists. Each spawn's heading comes
	/// from its direction vector. When aiming at the player, it adds the player's angle to the eye
	/// and subtracts the eye's own z rotation, since the spawn data is taken from the eye's
	/// transform. With an even, equally spaced DirectionCount it adds half the gap between
	/// directions, for example 45° for 4 directions.
	/// </summary>
	private void Fire(bool isShootingToPlayer = false)
	{
		if (PlayerActor.Instance == null || PlayerActor.Instance.IsDead)
		{
			Debug.LogError("Fire while no player!");
			return;
		}

		BulletSpawnData[] bsds = _currentShootingPhase.CompositeData.GetData(transform);
		// Average frame time since level load; a 0.1s spawn delay at a 0.02s average gives an
		// estimate of 5 frames.
		float deltaTimeEstimate = (Time.timeSinceLevelLoad) / Time.frameCount;

		for (int i = 0; i < bsds.Length; i++)
		{
			float angle = Mathf.Rad2Deg * Mathf.Atan2(bsds[i].Direction.y, bsds[i].Direction.x);
			if (isShootingToPlayer)
			{
				angle += PlayerActor.Instance.AngleToEye;
				angle -= transform.rotation.eulerAngles.z;
				if ((_currentShootingPhase.CompositeData.DirectionCount % 2 == 0) && _currentShootingPhase.CompositeData.IsUsingSameAngleBetweenDirections)
				{
					angle += 180.0f / _currentShootingPhase.CompositeData.DirectionCount;
				}
			}

			Quaternion rotation = Quaternion.Euler(0, 0, angle);
			int framesDelayEstimate = Mathf.RoundToInt(bsds[i].SpawnDelay / deltaTimeEstimate);
			Job job = Job.Make(
				SpawnDelayed(_currentShootingPhase.BulletPrefab, bsds[i].Position, rotation,
				bsds[i].SpawnDelay, framesDelayEstimate, bsds[i].Velocity, 
				_currentShootingPhase.BulletSizeScale, _currentShootingPhase.IsOverridingBulletColor, _currentShootingPhase.BulletOverrideColor)
			);
			job.OnJobCompleted += (bool b) =>
			{
				_jobs.Remove(job);
			};
			_jobs.Add(job);
		}
	}

	/// <summary>
	/// Waits, then spawns the prefab under ParticleParent. Velocity is set on every child
	/// BulletBase only when it is positive; otherwise the prefab keeps its own. Color is overridden
	/// only if a renderer exists, and scale is relative to the prefab's own scale.
	/// </summary>
	private IEnumerator SpawnDelayed(Transform BulletPrefab, Vector3 position, Quaternion rotation, float timeDelay, int frames, float velocity, 
		float size, bool isOverridingColor, Color overrideColor)
	{
		yield return new WaitForSeconds(timeDelay);
		Transform t = AdvancePool.Instance.Spawn(BulletPrefab, position, rotation);
		t.parent = ParticleParent.Instance.transform;
		if (velocity > 0.000001f)
		{
			BulletBase[] bullets = t.GetComponentsInChildren<BulletBase>();
			foreach (BulletBase b in bullets)
			{
				b.Velocity = velocity;
			}
		}

		BulletActor ba = t.GetComponent<BulletActor>();
		if (isOverridingColor && ba.MyRenderer != null)
		{
			ba.MyRenderer.color = overrideColor;
		}
		
		t.localScale = BulletPrefab.localScale * size;
		_activeBulletCount++;
		// Clearing the listeners first leaves exactly one, so each death lowers the count once
		// even if this instance was spawned before.
		ba.OnDied.ClearDelegate();
		ba.OnDied.AddListener(() =>
		{
			_activeBulletCount--;
		});
		ba.SourcePosition = transform.position;
		ba.SourceTransform = transform;
	}

	/// <summary>
	/// Waits out each phase's Duration in turn and calls Reset on it, cycling forever. If the list
	/// becomes empty, the modulo throws; the error is logged and the loop continues with the
	/// previous phase.
	/// </summary>
	private IEnumerator PlayerRadiusPhasesCoroutine()
	{
		if (InitialRadiusPhasesDelay > 0.000001f)
		{
			yield return new WaitForSeconds(InitialRadiusPhasesDelay);
		}

		_currentPlayerRadiusPhaseIndex = 0;
		FloatChangeData currentPlayerRadiusPhase = PlayerRadiusPhases[_currentPlayerRadiusPhaseIndex];
		while (true)
		{
			float currentTime = 0;
			currentPlayerRadiusPhase.Reset();
			while (currentTime < currentPlayerRadiusPhase.Duration)
			{
				currentTime += Time.deltaTime;
				yield return null;
			}
			try
			{
				_currentPlayerRadiusPhaseIndex = (_currentPlayerRadiusPhaseIndex + 1) % PlayerRadiusPhases.Count;
				currentPlayerRadiusPhase = PlayerRadiusPhases[_currentPlayerRadiusPhaseIndex];
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
			}
		}
	}
}
