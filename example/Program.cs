using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Advance.StateMachine;

// The start: does the engine's part (loads the first scene, runs frames at 60 a second) and plays
// the game through as a person would, clicking buttons and steering. Progress is saved to a file
// beside the program, so a second run finds the unlocks and the interrupted run of the first.
public static class Program {
	static GameLogic Game { get { return GameLogic.Instance; } }
	static readonly List<string> seen = new List<string>();

	public static int Main() {
		Engine.Reset();
		Engine.EchoLogs = true;
		Engine.PrefsFile = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		GameScenes.Register();
		Engine.LoadScene(GameScenes.First);
		Game.OnStateChanged.AddListener((from, to) => Say("state: " + Name(from) + " -> " + Name(to) + (Application.loadedLevelName != "" ? " (scene " + Application.loadedLevelName + ")" : "")));
		GooglePlayBridge.Instance.OnConnected.AddListener(ok => Say("signed in to Google Play: " + ok + ", user " + GooglePlayBridge.Instance.UserID));
		try {
			Play();
		} catch (TimeoutException e) {
			Console.WriteLine("FAILED: " + e.Message);
			foreach (var log in Engine.Logs) if (log.Type == LogType.Error || log.Type == LogType.Exception) Console.WriteLine(log);
			return 1;
		}
		Say("quit: " + Engine.HasQuit);
		return Engine.HasQuit ? 0 : 1;
	}

	static void Play() {
		Until("the main menu", () => Game.CurrentState is MenuGameState && Application.loadedLevelName == "MainMenuScene", 10f);
		Say("unlocked up to " + Game.MaximumUnlockedDifficulty + ", saved run: " + Game.HasInterruptedState());
		var menu = Game.GetGameState<MenuGameState>();
		if (Game.HasInterruptedState()) {
			Say("continuing the saved " + Game.GetPausedDifficultyName() + " run");
			Click(Button(menu.MainMenuCanvas, "PlayButton"));
			Click(menu.EyeContinue.Button.gameObject);
			PlayLevel(false);
		} else {
			Click(InAppPurchaseBridge.Instance.RemoveAdsButton);
			Say("remove ads bought: " + !InAppPurchaseBridge.Instance.ShowAds);
			Click(Button(menu.MainMenuCanvas, "FacebookButton"));
			Say("shared on " + SPShareUtility.Shared[0].Network + ": " + SPShareUtility.Shared[0].Text);
			ChangeSettings(menu);
			Click(Button(menu.MainMenuCanvas, "PlayButton"));
			Say("Easy " + menu.EyeEasy.Button.interactable + ", Normal " + menu.EyeNormal.Button.interactable);
			Click(menu.EyeEasy.Button.gameObject);
			Until("the tutorial", () => Game.IsInTutorial && Game.CurrentState is PlayingGameState, 5f);
			Hold("Horizontal", 1f, 1f);
			Until("the Easy run", () => !Game.IsInTutorial && Game.CurrentState is PlayingGameState, 5f);
			PlayLevel(true);
			PlayLevel(false);
			Until("the end of Easy", () => Game.GetGameState<LevelEndGameState>().NormalModeButtonParent.activeSelf, 30f);
			Say("end text: " + Game.GetGameState<LevelEndGameState>().LevelEndText.text.Replace(Environment.NewLine, " ") + " / " + Game.GetGameState<LevelEndGameState>().UnlockText.text.Replace(Environment.NewLine, " "));
			Click(Game.GetGameState<LevelEndGameState>().NormalModeButtonParent);
			Until("the Normal run", () => Game.CurrentState is PlayingGameState && Game.CurrentDifficulty == GameDifficulty.Medium, 5f);
			Die();
		}
		Say("quitting with a saved run: " + Game.HasInterruptedState());
		Application.Quit();
		Engine.Step();
	}

	// Plays the current level to its end: steers, pauses and resumes; with dodging off it stays put
	// and takes the hits (and returns after a death).
	static void PlayLevel(bool pauseOnce) {
		Until("the level to play", () => Game.CurrentState is PlayingGameState && !Game.IsInReturning, 10f);
		int index = Game.RandomLevelIndex;
		Say("playing " + Game.CurrentDifficulty + " level " + (index + 1) + " (" + Application.loadedLevelName + ")");
		Watch();
		if (pauseOnce) {
			Engine.Run(1f);
			Press(KeyCode.P);
			Say("paused: " + (Game.CurrentState is PausedGameState) + ", time scale " + Time.timeScale);
			Engine.Run(0.5f);
			Click(Game.GetGameState<PausedGameState>().ResumeButton);
		}
		// Keeps circling, away from the bullets aimed at where the player was.
		Engine.SetAxis("Horizontal", 1f);
		Until("the level end", () => Game.CurrentState is LevelEndGameState, 30f);
		Engine.SetAxis("Horizontal", 0f);
		Say("level done, health " + PlayerActor.Instance.Health + Seen());
	}

	// Stands still in the eye's fire until the player dies, then waits for the return.
	static void Die() {
		Watch();
		Until("the death", () => Game.CurrentState is PlayerDeadGameState, 30f);
		Say("died: " + Game.GetGameState<PlayerDeadGameState>().TimeLengthText.text + " survived" + Seen());
		// Once enough play time has passed, an ad shows on the death screen; its return button returns.
		Until("the ad or the return", () => ChartboostSDK.Chartboost.StandInShown != null || Game.CurrentState is PlayingGameState, 10f);
		if (ChartboostSDK.Chartboost.StandInShown != null) {
			Say("ad shown on the death screen");
			ChartboostSDK.Chartboost.StandInCloseInterstitial();
			Click(UnityEngine.Object.FindObjectOfType<ChartBoostAdBridge>().ReturnButton.gameObject);
		}
		Until("the return", () => Game.CurrentState is PlayingGameState && !Game.IsInReturning, 10f);
	}

	// Opens the settings, puts a finger on the music dial and turns it up to the top.
	static void ChangeSettings(MenuGameState menu) {
		Click(menu.SettingsMenuButton);
		var dial = Game.GetGameState<SettingsGameState>().MusicVolumeButton;
		Vector2 knob = Camera.main.WorldToScreenPoint(dial.ClickButton.transform.position);
		Engine.SetTouches(new Touch { position = knob, phase = TouchPhase.Began });
		Engine.Step();
		Engine.SetTouches(new Touch { position = new Vector2(Screen.width / 2f, Screen.height), phase = TouchPhase.Moved });
		Engine.Step();
		Engine.SetTouches();
		Engine.Step();
		Say("music volume " + Game.MusicVolume.ToString("0.00") + ", effects volume " + Game.EffectsVolume.ToString("0.00"));
		Click(Button(Game.GetGameState<SettingsGameState>().SettingsMenu, "BackButton"));
	}

	// Notes what hits the level's player (the class that called Hit) and what it picks up.
	static void Watch() {
		seen.Clear();
		PlayerActor.Instance.OnDamaged.AddListener(damage => {
			var frames = new StackTrace().GetFrames();
			seen.Add("hit by " + frames[Array.FindIndex(frames, f => f.GetMethod().Name == "Hit") + 1].GetMethod().DeclaringType.Name);
		});
		PlayerActor.Instance.OnBulletPickup.AddListener(() => seen.Add("bullet removal picked up"));
		PlayerActor.Instance.OnShieldPickup.AddListener(() => seen.Add("shield picked up"));
	}

	static string Seen() { return seen.Count == 0 ? "" : "; " + string.Join(", ", seen); }

	// A person clicks only a button that is shown and interactable.
	static void Click(GameObject go) {
		var button = go.GetComponent<UnityEngine.UI.Button>();
		if (!go.activeInHierarchy || !button.interactable) throw new TimeoutException("the button " + go.name + " can't be clicked");
		button.onClick.Invoke();
	}

	static GameObject Button(GameObject parent, string name) { return parent.transform.Find(name).gameObject; }

	static void Press(KeyCode key) {
		Engine.SetKey(key, true);
		Engine.Step();
		Engine.SetKey(key, false);
	}

	static void Hold(string axis, float value, float seconds) {
		Engine.SetAxis(axis, value);
		Engine.Run(seconds);
		Engine.SetAxis(axis, 0f);
	}

	static void Until(string what, Func<bool> condition, float seconds) {
		for (float t = 0f; !condition(); t += 1f / 60f) {
			if (t > seconds) throw new TimeoutException("no " + what + " after " + seconds + " s (state " + Name(Game.CurrentState) + ")");
			Engine.Step();
		}
	}

	static string Name(AbstractState state) { return state == null ? "none" : state.GetType().Name; }

	static void Say(string text) { Console.WriteLine("[" + Time.time.ToString("0.00") + "s] " + text); }
}
