/*
 * Destroys its GameObject Time seconds after Start.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour 
{
	public float Time;

	void Start() 
	{
		Destroy(this.gameObject, Time);
	}
}
