/*
 * Animates a share button that gives way to two service buttons, keeping each button's
 * interactable flag in step with its scale tween. Start wires the share button's click to
 * HideShare and shows the share button. HideShare runs the share tween forward and the other two
 * reversed, and each of those two becomes clickable only when its own tween finishes. HideAll and
 * OnDisable set scales directly instead of tweening.
 */
using UnityEngine;
using UnityEngine.UI;

public class SharingButtonHelpers : MonoBehaviour {
	
	public GoTweenSimpleScale	SharingTween;
	public Button				SharingButton;	
	public GoTweenSimpleScale	FacebookTween;
	public Button				FacebookButton;	
	public GoTweenSimpleScale	TwitterTween;
	public Button				TwitterButton;
	
	void Start ()
	{
		SharingButton.onClick.AddListener( HideShare );
		
		// OnDisable reads _initialScale back to restore the share button's size.
		SharingTween._initialScale  = Vector3.one;
		FacebookTween._initialScale = Vector3.one;
		TwitterTween._initialScale  = Vector3.one;
		
		ShowShare();
	}
	
	public void HideShare()
	{
		HideShareOnly();
		
		FacebookTween.StartTweenReversed( delegate( AbstractGoTween t ){ FacebookButton.interactable = true; } );
		TwitterTween.StartTweenReversed( delegate( AbstractGoTween t ){ TwitterButton.interactable = true; } );
	}
	
	public void HideAll()
	{
		SharingButton.interactable = false;
		SharingTween.transform.localScale = Vector3.zero;
		FacebookButton.interactable = false;
		FacebookTween.transform.localScale = Vector3.zero;
		TwitterButton.interactable = false;
		TwitterTween.transform.localScale = Vector3.zero;
	}
	
	void OnDisable()
	{
		SharingButton.interactable = true;
		SharingTween.transform.localScale = SharingTween._initialScale;
		FacebookButton.interactable = false;
		FacebookTween.transform.localScale = Vector3.zero;
		TwitterButton.interactable = false;
		TwitterTween.transform.localScale = Vector3.zero;
	}
	
	public void ShowShare()
	{
		SharingButton.interactable = true;
		
		FacebookButton.interactable = false;
		TwitterButton.interactable = false;
		
		SharingTween.StartTweenReversed();
	}
	
	public void HideShareOnly()
	{
		// Interactable is cleared before the tween starts, so the button cannot be clicked again
		// while it animates.
		SharingButton.interactable = false;
		SharingTween.StartTweenForward();
	}
	
	public void HideShownTimed()
	{
		// Only buttons that are interactable now get tweened, and each stays clickable until its
		// tween completes.
		if( SharingButton.interactable )
		{
			SharingTween.StartTweenForward( delegate( AbstractGoTween t ){ SharingButton.interactable = false; } );
		}

		if( FacebookButton.interactable )
		{
			FacebookTween.StartTweenForward( delegate( AbstractGoTween t ){ FacebookButton.interactable = false; } );
		}
		
		if( TwitterButton.interactable )
		{
			TwitterTween.StartTweenForward( delegate( AbstractGoTween t ){ TwitterButton.interactable = false; } );
		}
	}
}
