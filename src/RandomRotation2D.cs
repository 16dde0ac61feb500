/*
 * Sets a random z rotation between MinAngle and MaxAngle on Awake, on OnSpawned, or both.
 */
using System;
using UnityEngine;

public class RandomRotation2D : MonoBehaviour 
{
	public bool PlayOnAwake;
	public bool Spawnable;
	public float MinAngle;
	public float MaxAngle;

	public float DegreeClamp = -1;

	void ApplyRandomRotation () {
		float angle = UnityEngine.Random.Range(MinAngle, MaxAngle);

		// A positive clamp snaps the angle to its multiples, so 37 with a clamp of 15 becomes 30.
		// The default of -1 leaves the angle unsnapped.
		if (DegreeClamp > 1e-06f) {
			angle = Mathf.RoundToInt(angle / DegreeClamp) * DegreeClamp;
		}

		transform.rotation = Quaternion.Euler(0, 0, angle);
	}

	void Awake () {
		if (PlayOnAwake) {
			ApplyRandomRotation();
		}
	}

	void OnSpawned () {
		if (Spawnable) {
			ApplyRandomRotation();
		}
	}
}
