/*
 * Checks sign-in timing: no connection callback 0.95 s after the menu, then a successful one by
 * 1.05 s, carrying the device identifier.
 */
using UnityEngine;
using Xunit;

public class SignInTests : ServiceTest {
	[Fact]
	public void SignsInASecondAfterTheSplashReachesTheMenu() {
		bool? connected = null;
		Boot();
		GooglePlayBridge.Instance.OnConnected.AddListener(ok => connected = ok);
		Menu();
		Engine.Run(0.95f);
		Assert.Null(connected);
		Engine.Run(0.1f);
		Assert.True(connected);
		Assert.Equal(User, GooglePlayBridge.Instance.UserID);
		Logged(LogType.Log, "Connected to GooglePlay.");
	}
}
