/*
 * Spins the object about its local Z axis by RotationSpeed degrees per second, using scaled time
 * (skipped when the timescale is near zero) or unscaled time.
 */
using UnityEngine;

public class Rotate2D : MonoBehaviour {

	#region Public members

	public float RotationSpeed = 1.0f;
	public bool IsUsingScaledDeltaTime = true;
	
	#endregion
	
	#region Unity methods
	
	void Update()
	{
		if(IsUsingScaledDeltaTime)
		{
			if(Time.timeScale > 0.01f)
			{
				transform.rotation *= Quaternion.Euler(0, 0, RotationSpeed * Time.deltaTime);
			}
		}
		else
		{
			transform.rotation *= Quaternion.Euler(0, 0, RotationSpeed * Time.unscaledDeltaTime);
		}
	}
	
	#endregion
}
