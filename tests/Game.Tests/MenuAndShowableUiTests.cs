/*
 * Exercises the menu UI parts. MenuManager finds menu items by MyName. Graphic items fade their
 * image out and in, and object items switch their target on and off. ShowableElementAction scales
 * its show list in and its hide list out through each element's scale tween. Components are made
 * through Wake with a setup action, and Engine.Run advances time so the fades and tweens can
 * finish.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuAndShowableUiTests : EngineTest {
	[Fact]
	public void MenuItemsRegisterByNameAndShowOrHide() {
		var manager = Wake<MenuManager>(m => { });
		var title = Wake<GraphicMenuItem>(i => { i.MyName = "Title"; i.GraphicElement = i.gameObject.AddComponent<Image>(); });
		var panel = new GameObject("Panel");
		var item = Wake<ObjectMenuItem>(i => { i.MyName = "Panel"; i.Target = panel; });
		// A second item named "Panel" logs a warning that quotes the name, and lookups keep
		// returning the first item.
		Wake<ObjectMenuItem>(i => i.MyName = "Panel");
		Assert.Same(title, manager.GetItem("Title"));
		Assert.Same(item, manager.GetItem("Panel"));
		Assert.Null(manager.GetItem("Nothing"));
		Assert.Contains(Engine.Logs, l => l.Type == LogType.Warning && l.Message.Contains("\"Panel\""));

		var image = title.GetComponent<Image>();
		title.Hide();
		Engine.Run(0.5f);
		// Half a second in, alpha is near 0.5, so the fade lasts about one second; by 1.1 s the
		// image is disabled.
		Assert.Equal(0.5f, image.color.a, 0.05f);
		Engine.Run(0.6f);
		Assert.False(image.enabled);
		title.Show();
		Assert.True(image.enabled);
		Engine.Run(1.1f);
		Assert.Equal(Color.white, image.color);
		// The instant variants act at once, with no frames stepped.
		title.HideInstant();
		Assert.False(image.enabled);
		item.Hide();
		Assert.False(panel.activeSelf);
		item.ShowInstant();
		Assert.True(panel.activeSelf);
		Assert.Empty(Errors());
	}

	[Fact]
	public void ShowableElementsShowAndHideThroughTheirAction() {
		var button = Wake<ShowableElementButton>(b => {
			b.Button = b.gameObject.AddComponent<Button>();
			b.TweenScale = ScaleTween(b.gameObject, Vector3.zero);
			b.StartHidden = true;
		});
		var eye = Wake<MainMenuDifficultyEye>(e => {
			e.Button = e.gameObject.AddComponent<Button>();
			e.TweenScale = ScaleTween(e.gameObject, Vector3.one);
			e.TweenScale.UseCustomInitialScale = true;
			e.TweenScale.InitialScaleCustom = Vector3.zero;
			e.ObjectToEnable = new GameObject("Difficulty");
			e.ObjectToEnable.SetActive(false);
			e.EyeImage = new GameObject("Eye").AddComponent<Image>();
			e.PupilImage = new GameObject("Pupil").AddComponent<Image>();
		});
		var action = new ShowableElementAction();
		action.ShowList.Add(eye);
		action.HideList.Add(button);
		Engine.Run(1.1f);
		// StartHidden leaves the button at zero scale and not interactable before the action is
		// used at all.
		Assert.False(button.Button.interactable);
		Assert.Equal(Vector3.zero, button.transform.localScale);

		action.Show();
		Engine.Run(1.1f);
		Assert.True(action.IsShown);
		Assert.True(eye.ObjectToEnable.activeSelf);
		Assert.True(eye.Button.interactable);
		Assert.Equal(Vector3.one, eye.transform.localScale);
		// Hide reverses the roles: the show list scales back to zero and stops taking input, while
		// the hide list returns to full scale and becomes interactable.
		action.Hide();
		Engine.Run(1.1f);
		Assert.False(eye.Button.interactable);
		Assert.Equal(Vector3.zero, eye.transform.localScale);
		Assert.True(button.Button.interactable);
		Assert.Equal(Vector3.one, button.transform.localScale);

		// SetEnabled sets the eye and pupil images to the disabled or enabled colours.
		eye.SetEnabled(false);
		Assert.Equal(eye.EyeDisabledColor, eye.EyeImage.color);
		Assert.Equal(eye.PupilDisabledColor, eye.PupilImage.color);
		eye.SetEnabled(true);
		Assert.True(eye.Button.interactable);
		Assert.Equal(eye.EyeEnabledColor, eye.EyeImage.color);
		Assert.Empty(Errors());
	}

	// A scale tween that a scene sets not to play on awake; forward scales to 'to', reversed back.
	static GoTweenSimpleScale ScaleTween(GameObject go, Vector3 to) {
		var tween = go.AddComponent<GoTweenSimpleScale>();
		tween.IsPlayingOnAwake = false;
		tween.ScaleData = new GoTweenExtendedDataScale { To = to };
		return tween;
	}
}
