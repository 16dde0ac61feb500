using System;
using System.IO;
using UnityEngine;
using Xunit;

// Saved progress lives in the prefs file, read again when the game starts anew.
public class SettingsAndSaveTests : GameTest, IDisposable {
	readonly string file = Path.GetTempFileName();

	public void Dispose() { File.Delete(file); }

	void Restart() {
		Engine.Reset();
		Engine.PrefsFile = file;
		Boot(tutorialPassed: false);
	}

	// A finger turns a dial around the screen centre; the volume follows and is kept.
	static void Turn(RadialSliderButton dial, Vector2 to) {
		Engine.SetTouches(new Touch { position = OnScreen(dial.ClickButton.gameObject), phase = TouchPhase.Began });
		Engine.Step();
		Engine.SetTouches(new Touch { position = to, phase = TouchPhase.Moved });
		Engine.Step();
		Engine.SetTouches();
		Engine.Step();
	}

	[Fact]
	public void TheDialsSetTheVolumesAndKeepThem() {
		Engine.PrefsFile = file;
		var menu = Menu();
		var settings = State<SettingsGameState>();
		var audio = AudioManager.Instance;
		Engine.Run(1f);
		Turn(settings.MusicVolumeButton, new Vector2(340f, 660f));
		Assert.Equal(1f, Game.MusicVolume);
		menu.SettingsButton();
		// Up left of the centre (a knob angle of 45 of 0..270 degrees), down right (225).
		Turn(settings.MusicVolumeButton, new Vector2(340f, 660f));
		Turn(settings.EffectsVolumeButton, new Vector2(940f, 60f));
		Assert.Equal(5f / 6f, Game.MusicVolume, 0.01f);
		Assert.Equal(5f / 6f, audio.AudioSourceMusic.volume, 0.01f);
		Assert.Equal(1f / 6f, Game.EffectsVolume, 0.01f);
		Assert.Equal(1f / 6f, audio.AudioSourceEffects.volume, 0.01f);

		Restart();
		Assert.Equal(5f / 6f, Game.MusicVolume, 0.01f);
		ToMenu();
		Assert.Equal(5f / 6f, State<SettingsGameState>().MusicVolumeButton.GetValue(), 0.01f);
		Engine.Run(1f);
		Assert.Equal(5f / 6f, AudioManager.Instance.AudioSourceMusic.volume, 0.01f);
		Assert.Equal(1f / 6f, AudioManager.Instance.AudioSourceEffects.volume, 0.01f);
	}

	// The unlock earned, and a run quit in its second level, are found after a restart; the run continues there.
	[Fact]
	public void UnlocksAndAnInterruptedRunSurviveARestart() {
		Engine.PrefsFile = file;
		StartRun(Menu(), GameDifficulty.Easy);
		CompleteEasy();
		State<LevelEndGameState>().PlayNextDifficulty((int)GameDifficulty.Medium);
		UntilPlaying();
		NextLevel();
		string level = Application.loadedLevelName;
		bool saving = false;
		Game.OnSavingGame.AddListener(() => saving = true);
		Application.Quit();
		Engine.Step();
		Assert.True(saving);

		Restart();
		var menu = ToMenu();
		Assert.Equal(GameDifficulty.Medium, Game.MaximumUnlockedDifficulty);
		Assert.Equal(0, Game.MaximumCompletedDifficulty);
		Assert.True(Game.HasInterruptedState());
		Assert.Equal("Normal", Game.GetPausedDifficultyName());
		menu.Play();
		Assert.True(menu.EyeContinue.Button.interactable);
		bool? isNew = null;
		Game.OnDifficultyStarted.AddListener((d, fresh) => isNew = fresh);
		menu.ContinueButton();
		UntilPlaying();
		Assert.False(isNew);
		Assert.Equal(GameDifficulty.Medium, Game.CurrentDifficulty);
		Assert.Equal(1, Game.RandomLevelIndex);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal("2", Playing.LevelNameText.text);
	}
}
