using System;
using Advance.StateMachine;
using UnityEngine;
using Xunit;

// Tests of the whole game: the start's scenes (example/GameScenes), driven through the states' UI handlers, input and frames.
public abstract class GameTest : EngineTest {
	protected static GameLogic Game { get { return GameLogic.Instance; } }
	protected static T State<T>() where T : AbstractState { return Game.GetGameState<T>(); }
	protected static PlayingGameState Playing { get { return State<PlayingGameState>(); } }

	// Loads the first scene over the saved progress: difficulties unlocked up to 'unlocked', the tutorial passed unless said.
	protected static void Boot(int unlocked = 0, bool tutorialPassed = true) {
		if (unlocked > 0) PlayerPrefs.SetInt("MaximumUnlockedDifficulty", unlocked);
		if (tutorialPassed) PlayerPrefs.SetInt("TutorialPassed", 1);
		GameScenes.Register();
		Engine.LoadScene(GameScenes.First);
	}

	protected static MenuGameState ToMenu() {
		Until(() => Game.CurrentState is MenuGameState && Application.loadedLevelName == "MainMenuScene", 10f);
		return State<MenuGameState>();
	}

	protected static MenuGameState Menu(int unlocked = 0, bool tutorialPassed = true) {
		Boot(unlocked, tutorialPassed);
		return ToMenu();
	}

	// Picks a difficulty on the menu as a player does and waits for its first level to play.
	protected static void StartRun(MenuGameState menu, GameDifficulty difficulty) {
		menu.Play();
		new Action[] { menu.TestEasyButton, menu.TestMediumButton, menu.TestHardButton, menu.TestHellButton }[(int)difficulty]();
		UntilPlaying();
		Assert.Equal(difficulty, Game.CurrentDifficulty);
	}

	protected static void Level(GameDifficulty difficulty) {
		StartRun(Menu((int)difficulty), difficulty);
	}

	// Waits for a level to play and its objects to start; its player is kept from the eye's hits, which a test makes
	// itself when it needs them.
	protected static void UntilPlaying() {
		Until(() => Game.CurrentState is PlayingGameState && !Game.IsInReturning && Application.loadedLevelName.Contains("_"), 20f);
		Engine.Step();
		PlayerActor.Instance.IsInvulnerable = true;
	}

	// Ends the level at once (the level-end button) and waits for the next one.
	protected static void NextLevel() {
		Playing.NextLevelOverride();
		Engine.Step();
		UntilPlaying();
	}

	// Plays an Easy run's two levels to the end: the eye dies, the end scene wakes up and shows the next difficulty's ring.
	protected static void CompleteEasy() {
		var end = State<LevelEndGameState>();
		var audio = AudioManager.Instance;
		bool shown = false;
		end.OnDifficultyEndMenuShown.AddListener(() => shown = true);
		NextLevel();
		var eye = Eye.Instance.PupilAnimatorSM;
		Playing.NextLevelOverride();
		Until(() => Game.IsInEndDifficulty);
		Assert.True(eye.GetBool("EndDifficultyAnimation"));
		Assert.Equal("EndDifficultyScene", Application.loadedLevelName);
		Assert.Contains(audio.AudioSourceEffects.OneShots, s => s.clip == audio.DifficultyEndEyeDeathEffect);
		Assert.Same(audio.DifficultyCompletedClips[0], audio.AudioSourceEffects.OneShots[audio.AudioSourceEffects.OneShots.Count - 1].clip);
		Until(() => shown);
		Assert.Same(audio.DifficultyEndClip, audio.AudioSourceMusic.clip);
		Assert.True(end.NormalModeButtonParent.activeSelf);
		Assert.True(end.GameEndPanel.activeSelf);
		Assert.False(Game.HasInterruptedState());
	}

	protected static void Until(Func<bool> condition, float seconds = 20f) {
		for (float t = 0f; !condition(); t += 1f / 60f) {
			Assert.True(t < seconds, "timed out in " + Game.CurrentState.GetType().Name + ", scene " + Application.loadedLevelName);
			Engine.Step();
		}
	}

	protected static void Press(KeyCode key) {
		Engine.SetKey(key, true);
		Engine.Step();
		Engine.SetKey(key, false);
	}

	protected static void Click(Vector2 screen) {
		Engine.SetMousePosition(screen);
		Engine.SetMouseButton(0, true);
		Engine.Step();
		Engine.SetMouseButton(0, false);
	}

	protected static Vector2 OnScreen(GameObject go) {
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}
}
