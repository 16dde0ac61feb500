/*
 * Drives the Facebook and Twitter bridges of the booted first scene and checks what they hand to
 * the sharing calls, which are collected in static lists. It also checks the order of their log
 * messages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SharingTests : ServiceTest {
	/// <summary>
	/// Position of the first log with exactly this message, or -1 when none was logged; comparing
	/// two positions checks which event came first.
	/// </summary>
	static int Index(string log) {
		return Engine.Logs.FindIndex(l => l.Message == log);
	}

	[Fact]
	public void FacebookSharesTheTextAfterTheAnalyticsEvent() {
		Boot();
		Engine.Step();
		var facebook = Bridge<FacebookBridge>();
		facebook.UtiltyShareFacebookMenu();
		Assert.Equal(("Facebook", "I just beat the Eye in #eyewillsurvive!", (Texture2D)null), SPShareUtility.Shared.Single());
		Assert.True(Index("Analytics - Event: \"Sharing:MainMenu:Facebook\"") < Index("Share: Facebook \"I just beat the Eye in #eyewillsurvive!\""));
		// On the WP8 platform the same menu call posts the text and the image to WP8SocialManager
		// instead of the share utility. The image is set first so the post carries it.
		Engine.SetPlatform(RuntimePlatform.WP8Player);
		facebook.ImageToShare = new Texture2D(4, 4, TextureFormat.RGB24, false);
		facebook.UtiltyShareFacebookMenu();
		Assert.Equal((facebook.TextToShare, facebook.ImageToShare), WP8SocialManager.Posted.Single());
	}

	[Fact]
	public void TwitterInitSignInAndPostsAreLogged() {
		Boot();
		Engine.Step();
		var twitter = TwitterBridge.Instance;
		twitter.Init();
		Logged(LogType.Log, "Twitter inited successfully? YES");
		Logged(LogType.Error, "Twitter inited");
		twitter.Authenticate();
		Logged(LogType.Log, "Twitter User authenticated successfully? YES");
		twitter.Post();
		Assert.Equal((twitter.TextToShare, (Texture2D)null), SPTwitter.Posted.Single());
		Assert.True(Index("Analytics - Event: \"Sharing:MainMenu:Twitter\"") < Index("Posting to twitter succeeded"));
		twitter.PostScreenshot();
		Engine.Step();
		Assert.Equal(Screen.width, SPTwitter.Posted.Last().Image.width);
		twitter.UtiltyShareTwitterMenu();
		Assert.Equal("Twitter", SPShareUtility.Shared.Single().Network);
	}
}
