/*
 * Drives the whole game from the splash to the end of a difficulty through menu handlers, input
 * axes and frames. It checks states, loaded scenes, UI and saved progress. Each test boots afresh
 * with the progress it needs, such as difficulties unlocked or the tutorial passed, then waits for
 * states or scenes rather than counting frames. Several tests chain runs: they load the main menu,
 * take the fresh menu state and start again. Progress kept between runs, such as a passed
 * tutorial, a saved run or an unlock, is then seen by the next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameFlowTests : GameTest {
	[Fact]
	public void SplashFadesIntoTheMainMenu() {
		Boot();
		var splash = State<SplashScreenGameState>();
		var fade = FadeManager.Instance;
		// At 3 s the fade is going out and the splash is hidden; by 4 s the splash shows again.
		Engine.Run(3f);
		Assert.True(fade.IsFadingOut);
		Assert.False(splash.ReflexxSplashScreenParent.activeSelf);
		Engine.Run(1f);
		Assert.True(splash.ReflexxSplashScreenParent.activeSelf);
		var menu = ToMenu();
		// The menu is reached at about 6.5 s. By then the splash's children are gone and the menu
		// canvas is rendered by the main camera.
		Assert.Equal(6.5f, Time.time, 0.05f);
		Assert.Equal(0, splash.transform.childCount);
		Assert.True(menu.MainMenuCanvas.activeSelf);
		Assert.Same(Camera.main, menu.MainMenuCanvas.GetComponent<Canvas>().worldCamera);
		Engine.Run(1.1f);
		// A further 1.1 s clears the fade image.
		Assert.Equal(Color.clear, fade.Image.color);
		Assert.DoesNotContain(Engine.Logs, l => l.Type == LogType.Exception);
	}

	[Fact]
	public void PlayShowsTheDifficultiesUnlocked() {
		var menu = Menu(unlocked: 2);
		menu.Play();
		Engine.Run(1f);
		Assert.True(menu.PlayDifficultyButtons.activeSelf);
		// With two unlocked, the first three difficulty buttons work. Hell stays off, and so does
		// Continue, because no run is saved.
		Assert.Equal(new[] { true, true, true, false, false }, new[] { menu.EyeEasy, menu.EyeNormal, menu.EyeHard, menu.EyeHell, menu.EyeContinue }.Select(e => e.Button.interactable));
		// A disabled eye keeps its normal scale and takes its disabled colour.
		Assert.Equal(Vector3.one, menu.EyeHell.transform.localScale);
		Assert.Equal(menu.EyeHell.EyeDisabledColor, menu.EyeHell.EyeImage.color);
	}

	[Fact]
	public void EasyGoesThroughTheTutorialUntilItIsPassed() {
		var menu = Menu(tutorialPassed: false);
		menu.Play();
		// Easy, with the tutorial not yet passed, leads into the tutorial instead of a level.
		menu.TestEasyButton();
		Until(() => Tutorial.Instance != null && Game.CurrentState is PlayingGameState);
		var steps = new List<TutorialStep>();
		// The listener is added once the tutorial plays, so only steps started after that are
		// recorded.
		Tutorial.Instance.OnTutorialStepStart.AddListener((step, time) => steps.Add(step));
		Assert.True(Game.IsInTutorial);
		// The pause button and the playtime bar stay hidden while in the tutorial.
		Assert.False(Playing.PauseButton.activeSelf);
		Assert.False(Playing.LevelPlaytimeBarParentPanel.activeSelf);
		Engine.Run(2f);
		Assert.Equal(TutorialStep.Right, Tutorial.Instance.CurrentStep);

		// Holding the horizontal axis right finishes the Right step and the tutorial, and the run
		// goes on into an Easy level.
		Engine.SetAxis("Horizontal", 1f);
		UntilPlaying();
		Assert.Equal(new[] { TutorialStep.Right, TutorialStep.Done }, steps);
		Assert.False(Game.IsInTutorial);
		Assert.StartsWith("Easy_", Application.loadedLevelName);
		// The pass is kept, so the next Easy run loads an Easy level directly.
		Assert.True(Game.IsTutorialPassedFromEasy());

		Game.LoadMainMenu();
		menu = ToMenu();
		StartRun(menu, GameDifficulty.Easy);
		Assert.StartsWith("Easy_", Application.loadedLevelName);
	}

	[Fact]
	public void PlayTutorialReturnsToTheMenuWhenPassed() {
		var menu = Menu(tutorialPassed: false);
		menu.PlayTutorial();
		// Started from the menu, the tutorial ends back on the menu once passed, and the pass is
		// kept.
		Until(() => Game.IsInTutorial && Game.CurrentState is PlayingGameState);
		Engine.SetAxis("Horizontal", 1f);
		ToMenu();
		Assert.False(Game.IsInTutorial);
		Assert.True(Game.IsTutorialPassedFromEasy());
	}

	[Fact]
	public void HarderDifficultiesStartTheirRunWhenUnlocked() {
		var menu = Menu(unlocked: 3);
		var started = new List<GameDifficulty>();
		Game.OnDifficultyStarted.AddListener((d, isNew) => started.Add(d));
		// StartRun picks each button by the difficulty's enum value, and every loaded scene name
		// begins with the difficulty's name.
		foreach (var d in new[] { GameDifficulty.Medium, GameDifficulty.Hard, GameDifficulty.Hell }) {
			StartRun(menu, d);
			Assert.StartsWith(d + "_", Application.loadedLevelName);
			Game.LoadMainMenu();
			menu = ToMenu();
		}
		// OnDifficultyStarted fires once per run, in order.
		Assert.Equal(new[] { GameDifficulty.Medium, GameDifficulty.Hard, GameDifficulty.Hell }, started);
	}

	// A death saves the run; a new difficulty then asks first. No keeps the run, Yes starts anew (once, after any number of visits).
	[Fact]
	public void ASavedRunIsAskedAboutBeforeANewDifficulty() {
		// Dying in a Medium run and going back to the menu saves it as an interrupted run.
		Level(GameDifficulty.Medium);
		PlayerActor.Instance.Die();
		State<PlayerDeadGameState>().BackToMainMenu();
		var menu = ToMenu();
		Engine.Run(3f);
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Assert.True(Game.HasInterruptedState());
		int started = 0;
		Game.OnDifficultyStarted.AddListener((d, isNew) => started++);

		menu.Play();
		// With a run saved, picking a difficulty pauses time and asks first; the question names
		// Medium as Normal.
		menu.TestEasyButton();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(menu.ContinueCheckParent.activeSelf);
		Assert.Equal("Are you sure you want to lose progress on Normal difficulty?", menu.ContinueCheckText.text);
		// No closes the dialog, restores time scale 1 and keeps both the menu and the saved run.
		menu.ContinueCheckButtonNo.onClick.Invoke();
		Engine.Run(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(menu.ContinueCheckParent.activeSelf);
		Assert.IsType<MenuGameState>(Game.CurrentState);
		Assert.True(Game.HasInterruptedState());

		menu.TestEasyButton();
		// Yes restores time at once and starts Easy. This fires OnDifficultyStarted a single time
		// and drops the saved run.
		menu.ContinueCheckButtonYes.onClick.Invoke();
		Assert.Equal(1f, Time.timeScale);
		UntilPlaying();
		Assert.Equal(1, started);
		Assert.Equal(GameDifficulty.Easy, Game.CurrentDifficulty);
		Assert.False(Game.HasInterruptedState());
	}

	// A run plays its difficulty's levels shuffled, in list order, or in the custom order; a difficulty without levels does not start.
	[Fact]
	public void ARunPlaysItsLevelsInTheOrderSet() {
		var menu = Menu(unlocked: 3);
		// Before any run the level index is -1 and the short level name is empty.
		Assert.Equal(-1, Game.GetCurrentLevelIndex());
		Assert.Equal("", Game.LevelNameWithoutIndexAndDifficulty());
		// With random order off, Easy plays its levels in list order: Fan, then Ring. Ring's HUD
		// name is "2", and no level follows it.
		Game.AreLevelsRandom = false;
		StartRun(menu, GameDifficulty.Easy);
		Assert.Equal("Easy_1_Fan", Application.loadedLevelName);
		Assert.Equal("Fan", Game.LevelNameWithoutIndexAndDifficulty());
		Assert.True(Game.AreThereMoreLevels());
		NextLevel();
		Assert.Equal("Easy_2_Ring", Application.loadedLevelName);
		Assert.Equal("2", Playing.LevelNameText.text);
		Assert.False(Game.AreThereMoreLevels());

		Game.LoadMainMenu();
		menu = ToMenu();
		Game.UseCustomLevelOrder = true;
		// With the custom order 5, 2, the Hard run opens on Hard_2_Ring, and after one NextLevel
		// the current index reads 2.
		Game.CustomLevelOrder = new List<int> { 5, 2 };
		StartRun(menu, GameDifficulty.Hard);
		Assert.Equal("Hard_2_Ring", Application.loadedLevelName);
		NextLevel();
		Assert.Equal(2, Game.GetCurrentLevelIndex());

		Game.LoadMainMenu();
		menu = ToMenu();
		Game.UseCustomLevelOrder = false;
		// With every Hell level removed, the Hell button logs an error and leaves the game on the
		// menu.
		Game.LevelDataList.RemoveAll(l => l.Difficulty == GameDifficulty.Hell);
		menu.TestHellButton();
		Engine.Step();
		Logged(LogType.Error, "No levels for difficulty Hell");
		Assert.IsType<MenuGameState>(Game.CurrentState);
	}

	[Fact]
	public void ContinueWithoutASavedRunLogsAndStays() {
		var menu = Menu();
		// Continue with nothing saved logs the error and stays on the main menu scene.
		menu.ContinueButton();
		Engine.Run(1f);
		Logged(LogType.Error, "There is no interruptedstate in player prefs!");
		Assert.IsType<MenuGameState>(Game.CurrentState);
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
	}

	[Fact]
	public void SettingsOpenOverTheMenuAndExitQuits() {
		var menu = Menu();
		var settings = State<SettingsGameState>();
		// Settings open as the current state while the menu canvas stays up. Going back restores
		// the menu state and hides settings.
		menu.SettingsButton();
		Assert.Same(settings, Game.CurrentState);
		Assert.True(settings.SettingsMenu.activeSelf);
		Assert.True(menu.MainMenuCanvas.activeSelf);
		settings.BackFromSettings();
		Assert.Same(menu, Game.CurrentState);
		Assert.False(settings.SettingsMenu.activeSelf);

		bool quitting = false;
		Game.OnQuittingGame.AddListener(() => quitting = true);
		menu.ExitButton();
		// Quitting takes a frame; after it the engine has quit and OnQuittingGame has fired.
		Engine.Step();
		Assert.True(Engine.HasQuit);
		Assert.True(quitting);
	}

	[Fact]
	public void ALevelShowsItsTimerHealthAndShieldWhileTheEyeShoots() {
		Level(GameDifficulty.Easy);
		var playing = Playing;
		var player = PlayerActor.Instance;
		// An Easy level starts with 10 s on the counter, level name 1, a pause button and all
		// three health icons.
		Assert.Equal("10", playing.LevelTimeCounterText.text);
		Assert.Equal("1", playing.LevelNameText.text);
		Assert.True(playing.PauseButton.activeSelf);
		Assert.All(Enumerable.Range(0, 3), i => Assert.True(playing.HealthParent.transform.GetChild(i).gameObject.activeSelf));
		Assert.IsType<EyeShootingRotatingRadialActorState>(Eye.Instance.CurrentState);

		Engine.Run(2.5f);
		// At 2.5 s of 10 the bar is a quarter full, and the 7.5 s left shows as 8.
		Assert.Equal(0.25f, playing.LevelPlaytimeBarImage.fillAmount, 0.01f);
		Assert.Equal("8", playing.LevelTimeCounterText.text);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<BulletActor>());

		// The timer is cleared so the one-point hit lands, which hides the first of the three
		// health icons.
		player.InvulnerabilityTimer = 0f;
		player.Hit(1);
		Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(i => playing.HealthParent.transform.GetChild(i).gameObject.activeSelf));
		player.AddShieldCharge();
		Assert.True(playing.ShieldParent.activeSelf);
		Assert.Equal("1", playing.ShieldCounterText.text);
		playing.UseShield();
		// Spending the single charge makes the player invulnerable for ShieldInvulnerableTime and
		// hides the shield display.
		Assert.True(player.IsInvulnerable);
		Assert.Equal(player.ShieldInvulnerableTime, player.InvulnerabilityTimer);
		Assert.False(playing.ShieldParent.activeSelf);
		Assert.Equal("0", playing.ShieldCounterText.text);
		playing.UseShield();
		// Using the shield with no charge leaves the count at 0.
		Assert.Equal(0, player.ShieldCharges);
		player.AddShieldCharge();
		// A charge gained in one level is not shown in the next: after NextLevel the display is
		// hidden and reads 0.
		NextLevel();
		Assert.False(playing.ShieldParent.activeSelf);
		Assert.Equal("0", playing.ShieldCounterText.text);
	}

	// The timer's expiry ends each level once, though the playing state is entered again for every level; a replay
	// at the level end plays the level again and the next level waits for its end.
	[Fact]
	public void TheTimerEndsEachLevelOnce() {
		Level(GameDifficulty.Easy);
		int ends = 0;
		// Level ends are counted from state changes, so any repeated entry into the end state
		// would show up as an extra end.
		Game.OnStateChanged.AddListener((from, to) => { if (to is LevelEndGameState) ends++; });
		var player = PlayerActor.Instance;
		Until(() => Game.CurrentState is LevelEndGameState);
		// The 10 s timer ends the Easy level: the player's graphics hide and the eye stops
		// shooting.
		Assert.Equal(10f, Time.timeSinceLevelLoad, 0.05f);
		Assert.False(player.MyGraphics.activeSelf);
		Assert.IsType<EyeNotShootingActorState>(Eye.Instance.CurrentState);
		Engine.Run(0.5f);
		// Replay plays the same level again, with RandomLevelIndex 0, and the player is again kept
		// from hits.
		State<LevelEndGameState>().transform.Find("ReplayButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		player.IsInvulnerable = true;
		Engine.Run(2f);
		Assert.IsType<PlayingGameState>(Game.CurrentState);
		Assert.Equal(0, Game.RandomLevelIndex);
		Until(() => Game.CurrentState is LevelEndGameState);
		UntilPlaying();
		Assert.Equal("2", Playing.LevelNameText.text);
		Assert.True(PlayerActor.Instance.MyGraphics.activeSelf);
		Until(() => Game.CurrentState is LevelEndGameState);
		Engine.Run(1f);
		// There are three ends: level one twice, before and after the replay, and level two once.
		Assert.Equal(3, ends);
	}

	// "UNLOCKED!" shows only the first time a difficulty is completed.
	[Fact]
	public void CompletingADifficultyUnlocksTheNextOnce() {
		Level(GameDifficulty.Easy);
		var end = State<LevelEndGameState>();
		// The first completion shows "UNLOCKED!" for Normal and raises the unlock to Medium, while
		// MaximumCompletedDifficulty reads 0.
		CompleteEasy();
		Assert.Equal("NORMAL MODE" + Environment.NewLine + "UNLOCKED!", end.UnlockText.text);
		Assert.Equal("EASY MODE" + Environment.NewLine + "COMPLETED!", end.LevelEndText.text);
		Assert.Equal(GameDifficulty.Medium, Game.MaximumUnlockedDifficulty);
		Assert.Equal(0, Game.MaximumCompletedDifficulty);
		// Only the next difficulty's button is offered; Hard's stays hidden.
		Assert.False(end.HardModeButtonParent.activeSelf);
		end.BackToMainMenu();
		var menu = ToMenu();
		// Back on the menu, the end panel and the Normal button are hidden again.
		Assert.False(end.GameEndPanel.activeSelf);
		Assert.False(end.NormalModeButtonParent.activeSelf);

		StartRun(menu, GameDifficulty.Easy);
		CompleteEasy();
		Assert.Equal(GameDifficulty.Medium, Game.MaximumUnlockedDifficulty);
		// A second Easy completion keeps the unlock at Medium and shows
		// EasyCompletedMediumUnlocked in place of the first "UNLOCKED!" text.
		Assert.Equal(end.EasyCompletedMediumUnlocked, end.UnlockText.text);
		// The end screen can start Medium directly, and its Normal button then hides.
		end.PlayNextDifficulty((int)GameDifficulty.Medium);
		UntilPlaying();
		Assert.Equal(GameDifficulty.Medium, Game.CurrentDifficulty);
		Assert.False(end.NormalModeButtonParent.activeSelf);
	}
}
