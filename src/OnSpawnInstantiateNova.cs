/*
 * Spawns Count copies of Prefab in a ring of Radius around this object, in the XY plane, each time
 * it is spawned.
 */
using UnityEngine;

public class OnSpawnInstantiateNova : MonoBehaviour 
{
	public Transform Prefab;
	public float Radius = 1f;
	public int Count = 4;
	void OnSpawned()
	{
		if(Prefab != null)
		{
			for(int i = 0; i < Count; i++)
			{
				// Copies are spaced evenly and each is turned about Z by its angle: Count 4 gives
				// 0, 90, 180 and 270 degrees, so with Radius 1 the offsets are (1,0), (0,1),
				// (-1,0) and (0,-1).
				float angle = ((float)(i*360)/Count);
				float angleRad = angle * Mathf.Deg2Rad;
				
				Vector3 direction = new Vector3(Mathf.Cos(angleRad), Mathf.Sin(angleRad), 0);
				direction *= Radius;
				
				AdvancePool.Instance.Spawn(Prefab, transform.position+direction, Quaternion.Euler(0, 0, angle));
			}

		}
	}
}
