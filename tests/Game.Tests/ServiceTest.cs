using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game from its first scene, bridges included, driven frame by frame as a player would.
public abstract class ServiceTest : EngineTest, IDisposable {
	protected static GameLogic Game { get { return GameLogic.Instance; } }
	protected static string User { get { return SystemInfo.deviceUniqueIdentifier; } }

	protected static T Bridge<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	// The first scene is loaded; its bridges start on the first frame.
	protected static void Boot() {
		GameScenes.Register();
		Engine.LoadScene(GameScenes.First);
	}

	protected static void Menu() {
		Until(() => Game.CurrentState is MenuGameState, 7f);
	}

	// The splash reaches the menu and Google Play signs in a second later.
	protected static void SignIn() {
		Until(() => GooglePlayBridge.Instance.IsConnected, 9f);
	}

	protected static void Until(Func<bool> condition, float seconds) {
		for (float t = 0f; !condition(); t += 1f / 60f) {
			Assert.True(t < seconds, "condition not met in " + seconds + " s");
			Engine.Step();
		}
	}

	protected static void StartRun(GameDifficulty difficulty, params int[] order) {
		Game.UseCustomLevelOrder = order.Length > 0;
		Game.CustomLevelOrder = order.ToList();
		Game.RandomLevelStart(difficulty);
		Engine.Step();
		Playing();
	}

	// Waits for a level to play (also after a return); the player takes no hits.
	protected static void Playing() {
		Until(() => Game.CurrentState is PlayingGameState && !Game.IsInReturning, 8f);
		PlayerActor.Instance.IsInvulnerable = true;
	}

	// The level's time runs out at once (the level end's debug button).
	protected static void PassLevel() {
		Game.GetGameState<PlayingGameState>().NextLevelOverride();
	}

	protected static void Die() {
		PlayerActor.Instance.Die();
	}

	protected static void Steer(float horizontal, float seconds) {
		Engine.SetAxis("Horizontal", horizontal);
		Engine.Run(seconds);
		Engine.SetAxis("Horizontal", 0f);
		Engine.Step();
	}

	protected static int Count(string log) {
		return Engine.Logs.Count(l => l.Message == log);
	}

	// A new start of the game (new process: fresh SDKs) on the preferences saved so far.
	string _prefs;
	protected void Restart() {
		if (_prefs == null) throw new InvalidOperationException("call KeepPrefs first");
		Application.Quit();
		Engine.Step();
		Engine.Reset();
		StandIns.Reset();
		Engine.PrefsFile = _prefs;
		Boot();
	}

	protected void KeepPrefs() {
		_prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		Engine.PrefsFile = _prefs;
	}

	public void Dispose() {
		if (_prefs != null) File.Delete(_prefs);
	}
}
