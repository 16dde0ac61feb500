/*
 * Checks that push setup passes the Android settings' ids to OneSignal exactly once, and that
 * losing the connection mid-run pauses the game behind the connection overlay until a retry finds
 * it online again.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PushAndInternetTests : ServiceTest {
	[Fact]
	public void PushInitialisesOneSignalWithTheAndroidSettingsIds() {
		AndroidNativeSettings.Instance.GameThriveAppID = "app";
		AndroidNativeSettings.Instance.GCM_SenderId = "sender";
		Boot();
		Engine.Step();
		// Assert.Single also fails if OneSignal was initialised more than once.
		Assert.Equal(("app", "sender"), Assert.Single(OneSignal.Inits));
	}

	[Fact]
	public void OfflinePlayPausesBehindTheOverlayUntilARetryOnline() {
		Boot();
		Menu();
		StartRun(GameDifficulty.Easy);
		var internet = CheckInternetConnection.Instance;
		Engine.SetInternetReachability(NetworkReachability.NotReachable);
		Engine.Step();
		Assert.Equal(Game.GetGameState<PausedGameState>(), Game.CurrentState);
		Assert.True(internet.UIInternetConnection.activeSelf);
		// A time scale of 0 freezes the run while the overlay shows.
		Assert.Equal(0f, Time.timeScale);
		internet.OnCheckInternetButton.onClick.Invoke();
		// Retrying while still unreachable keeps the overlay up.
		Assert.True(internet.UIInternetConnection.activeSelf);
		Engine.SetInternetReachability(NetworkReachability.ReachableViaCarrierDataNetwork);
		internet.OnCheckInternetButton.onClick.Invoke();
		Assert.False(internet.UIInternetConnection.activeSelf);
		Game.GetGameState<PausedGameState>().Resume();

		// The debug toggle simulates the loss.
		internet.GetComponentInChildren<Toggle>().isOn = true;
		Engine.Step();
		Assert.True(internet.UIInternetConnection.activeSelf);
		internet.GetComponentInChildren<Toggle>().isOn = false;
		internet.OnCheckInternetButton.onClick.Invoke();
		Game.GetGameState<PausedGameState>().Resume();
		// Back online and resumed, the run plays at normal speed again.
		Engine.Run(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Game.GetGameState<PlayingGameState>(), Game.CurrentState);
	}
}
