/*
 * Moves TargetTransform from this object toward the player. The offset grows linearly with player
 * distance, clamped into the pupil range. Tracking stops, and the target returns to local zero,
 * when the player dies; it resumes on spawn.
 */
using UnityEngine;

public class RadiallyMoveToPlayer : MonoBehaviour
{
	public Transform TargetTransform;
	public float MinPupilRadialOffset;
	public float MaxPupilRadialOffset = 1;
	
	public float MinPlayerRadialOffset = .2f;
	public float MaxPlayerRadialOffset = 20f;

	Transform _myTransform;
	/// <summary>
	/// Caches the transform on first access.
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

	void Start()
	{
		PlayerActor.Instance.OnSpawned.AddListener(StartTracking);
		PlayerActor.Instance.OnDied.AddListener(StopTracking);
	}
	bool isTracking = true;

	void StartTracking()
	{
		isTracking = true;
	}

	void StopTracking()
	{
		isTracking = false;
		ResetPosition();
	}

	void ResetPosition()
	{
		TargetTransform.localPosition = Vector3.zero;
	}

	void Update()
	{
		if (Time.timeScale < 0.01f)
		{
			return;
		}
		if (isTracking)
		{
			//Calculate dir
			Vector3 dir = PlayerActor.Instance.MyTransform.position - MyTransform.position;
			dir.z = 0;
			float dist = dir.magnitude;

			dist = Mathf.Clamp(dist, MinPlayerRadialOffset, MaxPlayerRadialOffset);
			// Example: player range .2 to 20, pupil range 0 to 1, distance 10.1 gives .5, so the
			// offset is .5.
			float normalizedDistance = (dist - MinPlayerRadialOffset) / (MaxPlayerRadialOffset - MinPlayerRadialOffset);
			normalizedDistance = Mathf.Clamp(normalizedDistance, 0, 1); //avoid errors
			float realDist = MinPupilRadialOffset + (MaxPupilRadialOffset - MinPupilRadialOffset) * normalizedDistance;
			Vector3 finalOffset = MyTransform.position + dir.normalized * realDist;
			// Keeps the target's own z so its depth order is unchanged.
			finalOffset.z = TargetTransform.position.z;
			TargetTransform.position = finalOffset;
		}
	}
}
