/*
 * Starts a tween behaviour on the same object each time the object is spawned, and calls its
 * OnDestroy on despawn.
 */
using UnityEngine;

[RequireComponent(typeof(GoTweenBaseBehaviour))]
public class GoTweenStartOnSpawn : MonoBehaviour
{
	public GoTweenBaseBehaviour GoTweenBase;
	
	private int SpawnCount;

	private void Awake()
	{
		if (GoTweenBase == null)
		{
			GoTweenBase = GetComponent<GoTweenBaseBehaviour>();
		}
	}

	public void OnSpawned()
	{
		// The first spawn captures the tween's state, and later spawns reset before starting
		// again.
		if (SpawnCount == 0)
		{
			GoTweenBase.Capture();
		}
		else
		{
			GoTweenBase.ResetTween();
		}

		SpawnCount++;
		GoTweenBase.StartTween();
	}

	public void OnDespawned()
	{
		if (GoTweenBase != null)
		{
			GoTweenBase.OnDestroy();
		}
	}
}
