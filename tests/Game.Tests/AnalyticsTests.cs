/*
 * Drives one scripted session through menu, settings, tutorial, two difficulty runs, a pause, a
 * simulated injection and a quit, then compares the screens and events recorded by the two
 * analytics services in order. A second case shows that logging and sending are switched
 * separately.
 */
using System.Linq;
using GameAnalyticsSDK;
using GoogleAnalytics;
using UnityEngine;
using Xunit;

public class AnalyticsTests : ServiceTest {
	/// <summary>
	/// Only event names, without values, so the sequence below ignores values; the one value
	/// checked is read by index.
	/// </summary>
	static string[] Events() { return GA_Design.Events.Select(e => e.EventName).ToArray(); }

	[Fact]
	public void StateChangesAndRunsAreSentToBothServices() {
		Boot();
		Menu();
		Assert.Equal(1, Client.SessionsStarted);
		Assert.Contains(("Session", "Started", "Android", 0), Client.EventHits);
		var menu = Game.GetGameState<MenuGameState>();
		menu.SettingsButton();
		Game.GetGameState<SettingsGameState>().BackFromSettings();
		menu.PlayTutorial();
		Playing();
		Steer(1f, 0.5f);
		Menu();

		StartRun(GameDifficulty.Easy, 0, 1);
		Game.Pause();
		Game.GetGameState<PausedGameState>().Resume();
		Engine.Run(1f);
		// Invulnerability is cleared so the hit for the full MaxHealth lands and produces the
		// Easy.Fan:Died: event.
		PlayerActor.Instance.IsInvulnerable = false;
		PlayerActor.Instance.Hit(PlayerActor.Instance.MaxHealth);
		Playing();
		PassLevel();
		Engine.Run(2.5f);
		PassLevel();
		StartRun(GameDifficulty.Medium, 2);
		Game.Pause();
		Game.GetGameState<PausedGameState>().BackToMainMenu();
		CodeStage.AntiCheat.Detectors.InjectionDetector.SimulateDetection();
		Application.Quit();
		// One step lets the quit go through, which yields the quit screen and Session:Terminated.
		Engine.Step();

		Assert.Equal(new[] { "menu", "settings", "menu", "tutorial", "menu", "Easy.1", "paused", "Easy.1", "Easy.2", "difficulty_end:Easy", "Medium.1", "paused", "menu", "quit" }, Client.ScreenHits);
		Assert.Equal(new[] { "Session:Started", "Tutorial:Start", "Tutorial:Completed:0", "Easy:Started:New", "Easy.Fan:Start", "Easy.Fan:Died:", "Easy.Fan:Start",
			"Easy.1:Finished", "Easy.Fan:Finished", "Easy.Ring:Start", "Easy:Finished:3:2:1", "Easy.2:Finished", "Easy.Ring:Finished",
			"Medium:Started:New", "Medium.Fan:Start", "Medium:1:Fan:Abandoned:1:0:0", "Cheating:Injection:" + SystemInfo.deviceUniqueIdentifier, "Session:Terminated" }, Events());
		// Index 5 is Easy.Fan:Died:, whose value is the roughly one second played before the hit.
		Assert.Equal(1f, GA_Design.Events[5].Value.Value, 0.05f);
		// The same finish reaches the other service with its three numbers joined into one label:
		// 3:2:1 becomes 321.
		Assert.Contains(("Easy", "Finished", "321", 0), Client.EventHits);
		Assert.Equal(1, Client.SessionsEnded);
	}

	[Fact]
	public void LoggingAndSendingHaveTheirOwnSwitches() {
		Boot();
		Engine.Step();
		var analytics = AnalyticsBridge.Instance;
		// With logging off the first event reaches both services with no log line; with sending
		// off the second is only logged as a warning, so both Last() checks still show the first.
		analytics.IsLoggingCalls = false;
		analytics.NewEvent("Shop:Open:x", 2f);
		analytics.IsLoggingCalls = true;
		analytics.IsSendingData = false;
		analytics.NewEvent("Shop:Close");
		Assert.Equal(("Shop:Open:x", (float?)2f), GA_Design.Events.Last());
		// The value 2 is folded into the label as x:2, and the numeric field stays 0.
		Assert.Equal(("Shop", "Open", "x:2", 0), Client.EventHits.Last());
		Assert.Single(Engine.Logs, l => l.Message.StartsWith("Analytics - Event: \"Shop"));
		Logged(LogType.Warning, "Analytics - Event: \"Shop:Close\"");
	}
}
