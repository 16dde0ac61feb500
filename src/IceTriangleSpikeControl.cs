/*
 * Plays one spike's chained scale tween; IsScaling marks it busy until the completion callback
 * clears it.
 */
using UnityEngine;

public class IceTriangleSpikeControl : MonoBehaviour {

	public TweenScaleChained TweenScale;
	public bool IsScaling = false;

	public void StartScaling()
	{
		if (IsScaling)
			return;

		IsScaling = true;
        TweenScale.Play((t) => {
			IsScaling = false;
        });
	}
}
