/*
 * Drives a set of horns in an endless timed cycle: after an initial delay every horn tweens
 * forward together, holds, tweens back together, then rests. Stopping on player death only halts
 * this coroutine and leaves any running tweens alone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HornController : MonoBehaviour {

	public List<SingleHornControl> Horns = new List<SingleHornControl>();

	public float TweenDuration = 1.5f;
	public float InitialDelay = 1f;
	public float TimeBeforeReturn = 1f;
	public float TimeBeforeNewRound = 2f;

	public bool IsReactingOnPlayer = true;

	private void Start()
	{
		if (IsReactingOnPlayer)
			PlayerActor.Instance.OnDied.AddListener(StopHorns);
		StartCoroutine("HornTweenCoroutine");
	}

	public void StopHorns()
	{
		StopCoroutine("HornTweenCoroutine");
	}

	private IEnumerator HornTweenCoroutine()
	{
		yield return new WaitForSeconds(InitialDelay);

		// Each wait adds TweenDuration, so the pause counts from a tween's end; with the defaults
		// a round lasts 1.5+1+1.5+2 = 6 seconds.
		while(true)
		{
			// Start all at once
			foreach(SingleHornControl control in Horns)
			{
				control.StartTweensForward();
			}

			// Wait until we start the reversing
			yield return new WaitForSeconds(TweenDuration + TimeBeforeReturn);

			// Start all at once
			foreach(SingleHornControl control in Horns)
			{
				control.StartTweensReversed();
			}

			// Wait until we start a new round
			yield return new WaitForSeconds(TweenDuration + TimeBeforeNewRound);
		}
	}
}
