/*
 * Plays the opening splash sequence: after fixed delays it fades out, shows the second splash,
 * fades in and out again, then switches to the menu state, loads the main menu scene and fades
 * back in.
 */
using UnityEngine;
using System.Collections;
using Advance.StateMachine;

public class SplashScreenGameState : GameState
{
	// Properties

	public GameObject ExordiumSplashScreenParent;
	public GameObject ReflexxSplashScreenParent;
	
	public float FadeManagerFadeOutDelay = 2.5f;
	public float FadeManagerFadeInDelay = 1f;
	public float SplashToMenuBlinkDelay = 2f;
	public float LogoToPreMainMenuFadeOut = 1f;

	public override void OnStateStart(AbstractState lastState)
	{
		base.OnStateStart(lastState);


		// Only entry with no previous state, the first state entered, starts the sequence.
		if (lastState == null)
		{	
			
			StartCoroutine("SplashScreenCoroutine");
		}
	}

	private IEnumerator SplashScreenCoroutine()
	{
		yield return new WaitForSeconds(FadeManagerFadeOutDelay);
		FadeManager.Instance.FadeOut();
		yield return new WaitForSeconds(FadeManagerFadeInDelay);


		ReflexxSplashScreenParent.SetActive(true);
		FadeManager.Instance.FadeIn();
		yield return new WaitForSeconds(SplashToMenuBlinkDelay);
		FadeManager.Instance.FadeOut();

		yield return new WaitForSeconds(LogoToPreMainMenuFadeOut);
		GameLogic.Instance.ChangeState<MenuGameState>();
		Application.LoadLevel("MainMenuScene");
		FadeManager.Instance.FadeIn();
	}

	public override void OnStateEnd(AbstractState nextState)
	{
		base.OnStateEnd(nextState);

		// Destroys all child objects of this state once it ends.
		for (int i = transform.childCount - 1; i >= 0; i--)
			Destroy(transform.GetChild(i).gameObject);
	}
}
