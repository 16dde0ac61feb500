using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseAndDeathTests : GameTest {
	// A press on the pause button (found through the camera) or P pauses; the level stands still until resumed.
	[Fact]
	public void ThePauseButtonAndPPauseTheLevelAndItsPausables() {
		Level(GameDifficulty.Easy);
		var paused = State<PausedGameState>();
		var pausable = new GameObject("Pausable").AddComponent<PausableBehaviour>();
		var changes = new List<bool>();
		pausable.OnPausedChanged.AddListener(changes.Add);
		var fromButton = new List<bool>();
		Game.OnPausedDetails.AddListener(fromButton.Add);
		Engine.Run(1f);

		Click(OnScreen(Playing.PauseButton));
		Assert.Same(paused, Game.CurrentState);
		Assert.Equal(new[] { true }, fromButton);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(paused.GamePausedPanel.activeSelf);
		Assert.True(pausable.IsPaused);
		float time = Playing.LevelPlayingTime;
		Vector3 player = PlayerActor.Instance.transform.position;
		Engine.SetAxis("Horizontal", 1f);
		Engine.Run(1f);
		Assert.Equal(time, Playing.LevelPlayingTime);
		Assert.Equal(player, PlayerActor.Instance.transform.position);

		paused.Resume();
		Assert.IsType<PlayingGameState>(Game.CurrentState);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pausable.IsPaused);
		Assert.False(paused.GamePausedPanel.activeSelf);
		Engine.Run(1f);
		Assert.Equal(time + 1f, Playing.LevelPlayingTime, 0.02f);

		Press(KeyCode.P);
		Assert.Same(paused, Game.CurrentState);
		Assert.Equal(new[] { true, false, true }, changes);
		Assert.Single(fromButton);
		paused.BackToMainMenu();
		Assert.False(pausable.IsPaused);
		Assert.Equal(1f, Time.timeScale);
		ToMenu();
	}

	[Fact]
	public void APressOffThePauseButtonDoesNotPause() {
		Level(GameDifficulty.Easy);
		Click(OnScreen(Playing.PauseButton) - new Vector2(50f, 0f));
		Assert.IsType<PlayingGameState>(Game.CurrentState);
	}

	// Settings open over the pause panel (its buttons hidden) and go back to it.
	[Fact]
	public void SettingsOpenFromThePause() {
		Level(GameDifficulty.Easy);
		var paused = State<PausedGameState>();
		var settings = State<SettingsGameState>();
		Press(KeyCode.P);
		paused.PausedSettingsButton.GetComponent<Button>().onClick.Invoke();
		Assert.Same(settings, Game.CurrentState);
		Assert.True(settings.SettingsMenu.activeSelf);
		Assert.True(paused.GamePausedPanel.activeSelf);
		Assert.False(paused.ResumeButton.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		settings.BackFromSettings();
		Assert.Same(paused, Game.CurrentState);
		Assert.True(paused.ResumeButton.activeSelf);
		Assert.False(settings.SettingsMenu.activeSelf);
		paused.Resume();
		Assert.IsType<PlayingGameState>(Game.CurrentState);
		Assert.Equal(1f, Time.timeScale);
	}

	// A death shows the time survived (cut to hundredths), saves the run, and after SecondsBeforeReturning sends the
	// run back GetCurrentLevelReturn() levels; the return is shown, then that level plays again.
	[Fact]
	public void ADeathSendsTheRunBackAndReplaysTheLevel() {
		Level(GameDifficulty.Medium);
		var dead = State<PlayerDeadGameState>();
		NextLevel();
		Assert.Equal(1, Game.RandomLevelIndex);
		Engine.Run(42 / 60f);
		PlayerActor.Instance.Die();
		Assert.Same(dead, Game.CurrentState);
		Assert.Equal("0.71s", dead.TimeLengthText.text);
		Assert.False(Playing.LevelPlaytimeBarParentPanel.activeSelf);
		Assert.True(Game.HasInterruptedState());
		Engine.Run(2.9f);
		Assert.Same(dead, Game.CurrentState);
		Until(() => Game.CurrentState is PlayingGameState, 0.2f);
		Engine.Step();
		Assert.True(Game.IsInReturning);
		Assert.Equal(0, Game.RandomLevelIndex);
		Assert.Equal("1", Playing.LevelNameText.text);
		var player = PlayerActor.Instance;
		player.InvulnerabilityTimer = 0f;
		player.Hit(1);
		Assert.Equal(2, player.Health);
		int spawned = 0;
		player.OnSpawned.AddListener(() => spawned++);
		UntilPlaying();
		Assert.True(Playing.LevelPlaytimeBarParentPanel.activeSelf);
		Assert.Equal(0f, Playing.LevelPlayingTime, 0.02f);
		Assert.Same(player, PlayerActor.Instance);
		Assert.Equal(1, spawned);
		Assert.Equal(3, player.Health);

		// Replay on the death screen plays the level died on again, and the return does not follow, nor the one the
		// ad's fallback would make.
		NextLevel();
		PlayerActor.Instance.Die();
		dead.Replay();
		UntilPlaying();
		Engine.Run(6.5f);
		Assert.Equal(1, Game.RandomLevelIndex);
		Assert.False(Game.IsInReturning);
	}

	// A tap returns at once; the first level is the furthest back a run goes; the time shown stays under the limit.
	[Fact]
	public void ATapReturnsAtOnceButNeverBeforeTheFirstLevel() {
		Level(GameDifficulty.Hell);
		var dead = State<PlayerDeadGameState>();
		Playing.LevelPlaytimeBarTimer.CurrentTime = Game.LevelPlaytimeSeconds;
		PlayerActor.Instance.Die();
		Assert.Equal("9.95s", dead.TimeLengthText.text);
		dead.StopAnimationAndReturnLevels();
		Engine.Step();
		Assert.True(Game.IsInReturning);
		Assert.Equal(0, Game.RandomLevelIndex);
		UntilPlaying();
		Assert.Equal(0f, Playing.LevelPlayingTime, 0.02f);
	}
}
