/*
 * Swings a node back and forth forever with a rotation tween and lets other code switch its
 * collider on (dangerous) or off (inert).
 */
using UnityEngine;
using System;
using System.Collections;

public class SingleTechNodeControl : MonoBehaviour
{
    public Collider2D Collider;
    public GoTweenSimpleRotation RotationTween;

    public Vector2 MinMaxInitialDelay = new Vector2(0, 0);

    public Vector2 MinMaxTweenDuration = new Vector2(1, 1.1f);

    public Vector2 MinMaxAngleLimit = new Vector2(-45, 45);

    public Vector2 MinMaxTimeBetweenTweens = new Vector2(.5f, .6f);

    public bool isForward = true;

    public void SetDangerous()
    {
        if (Collider != null)
            Collider.enabled = true;
    }

    public void SetInert()
    {
        if(Collider != null)
            Collider.enabled = false;
    }

	// Use this for initialization
	void Start ()
    {
        StartCoroutine("Rotate");
	}

    IEnumerator Rotate()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(MinMaxInitialDelay.x, MinMaxInitialDelay.y));

        while(true)
        {
            // Duration is set before StartTweenForward so the new swing uses it, and it is reused
            // below to time the wait.
            RotationTween.RotationData.Duration = UnityEngine.Random.Range(MinMaxTweenDuration.x, MinMaxTweenDuration.y);

            float angle = 0;
            // With the default limits of -45 and 45, a forward swing targets between -45 and -22.5
            // degrees and a backward one between 22.5 and 45, so consecutive swings alternate
            // sides.
            if (isForward)
                angle = UnityEngine.Random.Range(.5f, 1) * MinMaxAngleLimit.x;
            else
                angle = UnityEngine.Random.Range(.5f, 1) * MinMaxAngleLimit.y;

            RotationTween.RotationData.To = new Vector3(0, 0, angle);
            RotationTween.StartTweenForward();

            //auto flipping for next tween
            isForward = !isForward;

            // Waiting the tween's own duration plus a random gap lets this swing run out before
            // the next one starts.
            yield return new WaitForSeconds(RotationTween.RotationData.Duration + UnityEngine.Random.Range(MinMaxTimeBetweenTweens.x, MinMaxTimeBetweenTweens.y));
        }
    }
}
