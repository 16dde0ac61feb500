using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-phase settings for CorneredOuterTriangleControl.
/// </summary>
[System.Serializable]
public class TweenControlPhase
{
	/// <summary>
	/// Time to wait before starting the current phase.
	/// </summary>
	public float InitialDelayTime;

	/// <summary>
	/// Start the tweens forward or reversed.
	/// </summary>
	public bool StartForward = true;
}

public class CorneredOuterTriangleControl : MonoBehaviour 
{
	public bool IsGettingPositionsFromChildren;

	[Header ("Usage properties")]
	public int Iterations;
	public float PrePhaseDelayTime;

	[Header ("Position Tweens")]
	public List<GoTweenSimplePosition> GoTweenPositions = new List<GoTweenSimplePosition>();

	[Header ("Control Phases")]
	public List<TweenControlPhase> TweenControlPhases = new List<TweenControlPhase>();

	[Header ("Usage flags")]
	public bool IsStartingOnAwake = true;
	public bool IsStoppingOnPlayerDied = true;

	/// <summary>
	/// Delays at or below this value are not waited on at all.
	/// </summary>
	public float DelayTimeTreshold = 0.01f;

	private void Start()
	{
		// Requires PlayerActor.Instance to exist by the time Start runs.
		if (IsStoppingOnPlayerDied)
			PlayerActor.Instance.OnDied.AddListener(StopControlPhases);

		// Child tweens are appended to whatever is already listed in the inspector.
		if (IsGettingPositionsFromChildren)
			GoTweenPositions.AddRange(gameObject.GetComponentsInChildren<GoTweenSimplePosition>());

		if (IsStartingOnAwake)
			StartControlPhases();

	}

	public void StartControlPhases()
	{
		StartCoroutine("ApplyControlPhases");
	}

	public void StopControlPhases()
	{
		foreach (GoTweenSimplePosition pos in GoTweenPositions)
			pos.StopTween();
		// Stopping by name only affects coroutines started with the string overload, which
		// StartControlPhases uses.
		StopCoroutine("ApplyControlPhases");
	}

	/// <summary>
	/// A non-positive Iterations is replaced in the field itself, so later runs also loop without
	/// end.
	/// </summary>
	private IEnumerator ApplyControlPhases()
	{
		// The iterations shouldn't be zero, so if so, the user intention it's to keep it infinite
		if (Iterations <= 0)
			Iterations = int.MaxValue;

		if (PrePhaseDelayTime > DelayTimeTreshold)
			yield return new WaitForSeconds(PrePhaseDelayTime);

		// Do it for the number of iterations desired
		for(int i = 0; i < Iterations; i++)
		{
			// Go through the phases
			for (int phaseIndex = 0; phaseIndex < TweenControlPhases.Count; phaseIndex++)
			{
				Debug.Log("Iteration " + i + " phase " + phaseIndex);
				// This delay is waited after the phase's tweens start. It is the gap before the
				// next phase, not a wait before this one.
				float timeToWait = TweenControlPhases[phaseIndex].InitialDelayTime;

				// Check every position tween attached to this GameObject and start their tweens
				for (int j = 0; j < GoTweenPositions.Count; j++)
				{
					// Don't worry about how much time it takes to tween, worry about the delay for the next phase
					if (TweenControlPhases[phaseIndex].StartForward)
					{
						GoTweenPositions[j].StartTweenForward();
					}
					else
					{
						GoTweenPositions[j].StartTweenReversed();
					}
				}

				Debug.Log("Before");

				if (timeToWait > DelayTimeTreshold)
					yield return new WaitForSeconds(timeToWait);
				Debug.Log("Wait");
			}

			// Waits a frame after each iteration, so phases without delays (or no phases) never
			// loop within one frame.
			yield return null;
		}
	}
}
