/*
 * Difficulty-selection eye in the main menu: showing activates its object, scales it in and makes
 * its button clickable, while SetEnabled swaps the eye and pupil between enabled and disabled
 * color pairs.
 */
using Advance.Unity.GoTweenExtension;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuDifficultyEye : ShowableElement
{
	public GameObject ObjectToEnable;
	public GoTweenSimpleScale TweenScale;
	public Button Button;

	public Image EyeImage;
	public Image PupilImage;

	public Color EyeEnabledColor = Color.white;
	public Color EyeDisabledColor = Color.gray;
	public Color PupilEnabledColor = Color.white;
	public Color PupilDisabledColor = Color.gray;

	public override void Show()
	{
		Button.interactable = true;
		ObjectToEnable.SetActive(true);
		TweenScale.StartTweenForward();
	}

	public override void Hide()
	{
		// Hide leaves ObjectToEnable active; only the reversed scale tween runs.
		Button.interactable = false;
		TweenScale.StartTweenReversed();
	}

	public void SetEnabled(bool isEnabled)
	{
		if (isEnabled)
		{
			Button.interactable = true;
			EyeImage.color = EyeEnabledColor;
			PupilImage.color = PupilEnabledColor;
		}
		else
		{
			Button.interactable = false;
			EyeImage.color = EyeDisabledColor;
			PupilImage.color = PupilDisabledColor;
		}
	}
}
