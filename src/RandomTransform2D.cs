/*
 * Gives the object a random position inside the camera's view, a random z rotation and a random 2D
 * scale, each one switchable, on Awake, on OnSpawned, or both. Camera falls back to Camera.main in
 * Awake, before the object's first randomization.
 */
using System;
using UnityEngine;

public class RandomTransform2D : MonoBehaviour 
{
	public Camera Camera;

	public bool PlayOnAwake;
	public bool Spawnable;

	public bool IsRandomPosition = true;

	public bool IsRandomRotation = true;

	public bool IsRandomScale = true;

	public Vector2 RandomScaleMinMaxX = Vector2.one;
	public Vector2 RandomScaleMinMaxY = Vector2.one;
	public bool IsNegativeScaleAllowed = true;

	void Awake () {
		if (Camera == null) {
			Camera = Camera.main;
		}

		if (PlayOnAwake) {
			ApplyRandomTransform();
		}
	}

	void OnSpawned () {
		if (Spawnable) {
			ApplyRandomTransform();
		}
	}

	void ApplyRandomTransform () {
		if (IsRandomPosition) {
			// Takes the view rectangle from the screen corners mapped at depth 0, and keeps the
			// object's own z.
			Vector3 sizeP = Camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
			Vector3 sizeN = Camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
			
			Vector3 size = sizeP - sizeN;
			
			Vector3 position = new Vector3(sizeN.x + size.x * UnityEngine.Random.value, sizeN.y + size.y * UnityEngine.Random.value, 0);
			position.z = transform.position.z;

			transform.position = position;
		}

		if (IsRandomRotation) {
			transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.value * 360f);
		}

		if (IsRandomScale) {
			Vector3 scale = new Vector3(UnityEngine.Random.Range(RandomScaleMinMaxX.x, RandomScaleMinMaxX.y), UnityEngine.Random.Range(RandomScaleMinMaxY.x, RandomScaleMinMaxY.y), 1f);

			// Each axis flips on its own with even odds, mirroring the object. The z scale stays
			// 1.
			if (IsNegativeScaleAllowed) {
				scale.x *= Mathf.Sign(UnityEngine.Random.value - 0.5f);
				scale.y *= Mathf.Sign(UnityEngine.Random.value - 0.5f);
			}

			transform.localScale = scale;
		}
	}
}
