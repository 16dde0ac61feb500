/*
 * Moves the object along the line from InitialPosition through its current position to a random
 * distance between MinMaxRadius.x and MinMaxRadius.y, on Awake, on OnSpawned, or both.
 */
using UnityEngine;

public class RadialPositionOffset : MonoBehaviour {

	public bool IsSpawnable = false;

	public Vector2 InitialPosition = Vector2.zero;
	
	public Vector2 MinMaxRadius = new Vector2(1f, 2f);

	public bool IsPositioningOnAwake = true;

	void Reposition () {
		// If the object sits exactly on InitialPosition, the normalized direction is zero and the
		// object stays at InitialPosition.
		Vector2 direction = (new Vector2(transform.position.x, transform.position.y) - InitialPosition).normalized;
		Vector2 position = InitialPosition + direction * Random.Range(MinMaxRadius.x, MinMaxRadius.y);

		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	void Awake () {
		if (IsPositioningOnAwake) {
			Reposition();
		}
	}

	void OnSpawned () {
		if (IsSpawnable) {
			Reposition();
		}
	}
}
