using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class IceControlPhase
{
	/// <summary>
	/// The X is the minimum time for a delay, while the Y is the maximum time for a delay.
	/// </summary>
	public Vector2 MinMaxDelayTime = new Vector2(0.5f, 1f);
}

public class IceTriangleController : MonoBehaviour {

	public float InitialDelay = 0f;
	public List<IceTriangleSpikeControl> SpikeControls = new List<IceTriangleSpikeControl>();

	public List<IceControlPhase> ControlPhases = new List<IceControlPhase>();

	public bool IsStartingOnAwake = true;

	private void Start()
	{
		// Child spikes are appended to any entries already listed in the inspector.
		SpikeControls.AddRange(gameObject.GetComponentsInChildren<IceTriangleSpikeControl>());

		if (IsStartingOnAwake)
			StartSpikes();
	}

	public void StartSpikes()
	{
		// Stopping first means a second StartSpikes call restarts the loop instead of running two.
		StopSpikes();
		StartCoroutine("SpikeControlPhases");
	}

	public void StopSpikes()
	{
		StopCoroutine("SpikeControlPhases");
	}

	private IEnumerator SpikeControlPhases()
	{
		if (InitialDelay > 0f)
			yield return new WaitForSeconds(InitialDelay);

		List<IceTriangleSpikeControl> availableSpikes = new List<IceTriangleSpikeControl>();

		while(true)
		{
			for (int i = 0; i < ControlPhases.Count; i++)
			{
				IceControlPhase currentPhase = ControlPhases[i];

				// Make a list of the unused spikes
				availableSpikes.Clear();
				for (int j = 0; j < SpikeControls.Count; j++)
				{
					// Only spikes that are not currently scaling can be picked. If all are busy,
					// the phase starts nothing but still waits.
					if (!SpikeControls[j].IsScaling)
					{
						availableSpikes.Add(SpikeControls[j]);
					}
				}

				// The int overload of Random.Range excludes its maximum, so the chosen index is
				// always valid.
				if (availableSpikes.Count > 0)
				{
					// Choose a random one
					int chosenIndex = Random.Range(0, availableSpikes.Count);
					// Start it's forward scaling
					availableSpikes[chosenIndex].StartScaling();
				}

				// Wait for a random amount of time
				yield return new WaitForSeconds(Random.Range(currentPhase.MinMaxDelayTime.x, currentPhase.MinMaxDelayTime.y));
			}

			// Yields a frame per round, so an empty ControlPhases list does not spin without
			// yielding.
			yield return null;
		}
	}
}
