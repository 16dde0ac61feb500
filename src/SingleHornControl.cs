/*
 * Groups one horn's color, rotation and scale tweens so they start forward or reversed together,
 * as HornController drives them.
 */
using UnityEngine;

public class SingleHornControl : MonoBehaviour {

	public GoTweenSimpleColor TweenColor;
	public GoTweenSimpleRotation TweenRotation;
	public GoTweenSimpleScale TweenScale;


	public void StartTweensForward()
	{
		TweenColor.StartTweenForward();
		TweenRotation.StartTweenForward();
		TweenScale.StartTweenForward();
	}

	public void StartTweensReversed()
	{
		TweenColor.StartTweenReversed();
		TweenRotation.StartTweenReversed();
		TweenScale.StartTweenReversed();
	}
}
