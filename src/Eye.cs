/*
 * Controls the Eye boss actor, reachable through a static Instance set in Awake. Each frame it
 * tilts the pupil toward the player through a parent object created in Start, and turns the
 * tentacles toward the player. Player death stops tracking, runs a laugh sequence that eases the
 * pupil back to centre and then hands it to the animator, and switches to the not-shooting state.
 * Respawn undoes this and resumes tracking. Start must have run before UpdatePupil or the two
 * reset coroutines, because they use the created parent.
 */
using UnityEngine;
using System.Collections;

public class Eye : Actor
{
	public static Eye Instance;

	private Transform _myTransform;
	/// <summary>
	/// The transform is looked up once and cached, so the property also works before Awake has
	/// stored it.
	/// </summary>
	public Transform MyTransform
	{
		get
		{
			if (_myTransform == null)
			{
				_myTransform = transform;
			}

			return _myTransform;
		}
	}

	[Header("Pupil Properties")]
	public Transform Pupil;
	public Animator PupilAnimatorSM;
	public float MinPupilRadialOffset = 0.0f;
	public float MaxPupilRadialOffset = 1.0f;
	public float PupilAngleOffset = 15.0f;
	public float PupilZOffset = -0.75f;

	public Transform TentacleParent;
	[Header("Tentacle Properties")]
	public bool IsRotatingTentaclesToPlayer = true;
	public float MinTentacleAngularVelocity = 30.0f;
	public float MaxTentacleAngularVelocity = 90.0f;
	public float TentacleAngularVelocity = 90.0f;
	public bool IsTentacleAngularVelocityRelativeToPlayerDistance = false;

	public float PupilResetTime = 1.0f;
	public bool IsMovingPupilToPlayer = true;

	public bool IsSubscribingToPlayer = true;

	private Transform pupilNewParent;

	[Header("Common pupil and tentacle properties")]
	public float MinPlayerRadialOffset = 0.2f;
	public float MaxPlayerRadialOffset = 20.0f;

	public override void Awake()
	{
		// Instance is set before the base Awake runs, and if there are several Eyes the last to
		// wake is the one held.
		Instance = this;

		base.Awake();
		if (Pupil == null)
			Debug.LogError("Pupil not assigned to eye!");
		_myTransform = transform;
	}

	public override void Start()
	{
		base.Start();

		if (IsSubscribingToPlayer)
		{
			PlayerActor.Instance.OnDied.AddListener(OnPlayerDied);
			PlayerActor.Instance.OnSpawned.AddListener(OnPlayerSpawned);
		}

		// Keeping Max at least 0.001 above a positive Min keeps the divisor in UpdatePupil's lerp
		// parameter above zero.
		if (MinPlayerRadialOffset < float.Epsilon)
		{
			MinPlayerRadialOffset = float.Epsilon;
		}

		if (MaxPlayerRadialOffset <= MinPlayerRadialOffset)
		{
			MaxPlayerRadialOffset = MinPlayerRadialOffset + 0.001f;
		}

		// Without a GameLogic instance, the Eye starts shooting on its own.
		if (GameLogic.Instance == null)
		{
			ChangeState<EyeShootingRotatingRadialActorState>();
		}

		// A new parent is inserted above Pupil, at the eye, so the pupil tilt can be set as this
		// object's rotation, swinging the pupil around the eye.
		pupilNewParent = new GameObject("PupilParent").transform;
		pupilNewParent.transform.parent = Pupil.parent;
		pupilNewParent.position = MyTransform.position;
		pupilNewParent.localScale = Vector3.one;
		Pupil.parent = pupilNewParent;
		// The pupil is pushed along Z by PupilZOffset so it sits in front of the eye body.
		Pupil.position = Pupil.position + new Vector3(0, 0, PupilZOffset);

		UpdatePupil();
	}

	public override void Update()
	{
		// Eye behaviour is skipped while the game is nearly paused.
		if (Time.timeScale < 0.01f)
			return;

		base.Update();

		UpdatePupil();
	}

	public void PlayDifficultyEndAnimation()
	{
		StartCoroutine("EndDifficultyAnimation");
	}

	private IEnumerator EndDifficultyAnimation()
	{
		float currentTime = 0;
		var pupilInitialPosition = Pupil.position;
		var initialParentRotation = pupilNewParent.rotation;

		while (currentTime < PupilResetTime)
		{
			// Over PupilResetTime the pupil slides back to the eye centre and its parent returns
			// to no tilt; the animator is only enabled afterwards, so it never competes with these
			// writes.
			Pupil.position = Vector3.Lerp(pupilInitialPosition, MyTransform.position + new Vector3(0, 0, PupilZOffset), Mathf.Clamp(currentTime / PupilResetTime, 0.0f, 1.0f));
			pupilNewParent.rotation = Quaternion.Slerp(initialParentRotation, Quaternion.identity, Mathf.Clamp(currentTime / PupilResetTime, 0.0f, 1.0f));
			currentTime += Time.deltaTime;
			yield return null;
		}

		PupilAnimatorSM.enabled = true;
		PupilAnimatorSM.SetTrigger("EndDifficultyAnimation");
	}

	private void UpdatePupil()
	{
		if (!IsMovingPupilToPlayer)
		{
			return;
		}

		var direction = PlayerActor.Instance.MyTransform.position - MyTransform.position;
		direction.z = 0;
		var length = direction.magnitude;
		length = Mathf.Clamp(length, MinPlayerRadialOffset, MaxPlayerRadialOffset);

		// Maps the clamped distance onto 0..1; with Min 0.2 and Max 20, a player 10.1 units away
		// gives 0.5.
		float lerpParameter = (length - MinPlayerRadialOffset) / (MaxPlayerRadialOffset - MinPlayerRadialOffset);

		var playerPosOffset2d = new Vector2(direction.x, direction.y);
		playerPosOffset2d.Normalize();
		// The pupil tilt is a vector up to PupilAngleOffset degrees long that points at the
		// player.
		playerPosOffset2d *= PupilAngleOffset * lerpParameter;

		// The tilt's vertical part becomes rotation about X and its horizontal part becomes
		// negative rotation about Y; a player far off to the right gives (0, -15, 0) with the
		// default offset.
		pupilNewParent.rotation = Quaternion.Euler(playerPosOffset2d.y, -playerPosOffset2d.x, 0);

		if (TentacleParent != null && IsRotatingTentaclesToPlayer)
		{
			var appliedRotation = Mathf.Rad2Deg * Mathf.Atan2(direction.y, direction.x);

			var velo = TentacleAngularVelocity;

			if (IsTentacleAngularVelocityRelativeToPlayerDistance)
			{
				velo = MinTentacleAngularVelocity + (MaxTentacleAngularVelocity - MinTentacleAngularVelocity) * lerpParameter;
			}

			// Unity's Slerp clamps t to 0..1, so velo times deltaTime is the share of the
			// remaining turn taken this frame, and a large value snaps straight to the target.
			TentacleParent.rotation = Quaternion.Slerp(TentacleParent.rotation, Quaternion.Euler(0, 0, appliedRotation), velo * Time.deltaTime);
		}
	}

	private void OnPlayerDied()
	{
		StopPupilTracking();

		StartCoroutine("PupilLaugh");

		ChangeState<EyeNotShootingActorState>();
	}

	private IEnumerator PupilLaugh()
	{
		float currentTime = 0;
		var pupilInitialPosition = Pupil.position;
		var initialParentRotation = pupilNewParent.rotation;

		while (currentTime < PupilResetTime)
		{
			Pupil.position = Vector3.Lerp(pupilInitialPosition, MyTransform.position + new Vector3(0, 0, PupilZOffset), Mathf.Clamp(currentTime / PupilResetTime, 0.0f, 1.0f));
			pupilNewParent.rotation = Quaternion.Slerp(initialParentRotation, Quaternion.identity, Mathf.Clamp(currentTime / PupilResetTime, 0.0f, 1.0f));
			currentTime += Time.deltaTime;
			yield return null;
		}

		PupilAnimatorSM.enabled = true;
		PupilAnimatorSM.SetBool("ShouldPlayPupilAnimation", true);

		if (AudioManager.Instance != null)
			AudioManager.Instance.EyeLaugh();
	}

	public void StopPupilLaugh()
	{
		// The animator is reset to its initial state and disabled before ResetPupil, so it does
		// not overwrite the centred pupil.
		StopCoroutine("PupilLaugh");

		PupilAnimatorSM.SetBool("ShouldPlayPupilAnimation", false);
		PupilAnimatorSM.Play("State_Initial");
		PupilAnimatorSM.enabled = false;

		ResetPupil();
	}

	private void OnPlayerSpawned()
	{
		StopPupilLaugh();
		StartPupilTracking();

		if (GameLogic.Instance == null)
		{
			ChangeState<EyeNotShootingActorState>();
			ChangeState<EyeShootingRotatingRadialActorState>();
		}
	}

	public void StopPupilTracking()
	{
		IsMovingPupilToPlayer = false;
	}

	public void StartPupilTracking()
	{
		IsMovingPupilToPlayer = true;
	}

	public void ResetPupil()
	{
		Pupil.position = new Vector3(MyTransform.position.x, MyTransform.position.y, Pupil.position.z);
		// Only X and Y are recentred, so the Z offset from Start is kept; Pupil.parent here is the
		// created parent.
		Pupil.parent.rotation = Quaternion.identity;
	}
}
