using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AudioTests : GameTest {
	static AudioSource Music { get { return AudioManager.Instance.AudioSourceMusic; } }
	static AudioClip LastEffect { get { return AudioManager.Instance.AudioSourceEffects.OneShots.Last().clip; } }

	static void Heard(AudioClip clip, int samples) {
		Assert.Same(clip, Music.clip);
		Assert.True(Music.isPlaying);
		Assert.Equal(samples, Music.timeSamples);
	}

	// Each level plays its own music; a pause plays the pause clip from where the last pause left it, and play
	// resumes the level's music where it was, also after settings opened over the pause.
	[Fact]
	public void MusicFollowsTheLevelAndThePause() {
		var menu = Menu();
		var audio = AudioManager.Instance;
		Heard(audio.PausedClip, 0);
		StartRun(menu, GameDifficulty.Easy);
		var level = audio.MusicClips[Game.GetCurrentLevelIndex()];
		Heard(level, 0);
		Assert.Same(audio.LevelStartClip, LastEffect);

		Music.timeSamples = 5000;
		Engine.Step();
		Click(OnScreen(Playing.PauseButton));
		Assert.Same(audio.ButtonClickEffect, LastEffect);
		Heard(audio.PausedClip, 0);
		Music.timeSamples = 700;
		State<PausedGameState>().Resume();
		Heard(level, 5000);
		Press(KeyCode.P);
		Heard(audio.PausedClip, 700);
		State<PausedGameState>().PausedSettingsButton.GetComponent<Button>().onClick.Invoke();
		State<SettingsGameState>().BackFromSettings();
		State<PausedGameState>().Resume();
		Heard(level, 5000);
	}

	// A level's end and a death fade the music out and play their effect; the next level fades it in again.
	[Fact]
	public void LevelEndAndDeathPlayTheirEffects() {
		Level(GameDifficulty.Easy);
		var audio = AudioManager.Instance;
		Playing.NextLevelOverride();
		Assert.Contains(LastEffect, audio.LevelEndEffects);
		Engine.Run(0.6f);
		Assert.Equal(0f, Music.volume);
		UntilPlaying();
		Heard(audio.MusicClips[Game.GetCurrentLevelIndex()], 0);
		Engine.Run(0.6f);
		Assert.Equal(Game.MusicVolume, Music.volume);

		audio.LevelFailVolumeScale = 0.5f;
		PlayerActor.Instance.Die();
		Assert.Contains(LastEffect, audio.LevelFailEffects);
		Assert.Equal(0.5f, audio.AudioSourceEffects.OneShots.Last().volumeScale);
		Engine.Run(1.1f);
		Assert.Same(audio.EyeLaughEffect, LastEffect);
		Assert.Equal(0f, Music.volume);
	}

	[Fact]
	public void ThePlayersEventsPlayTheirEffects() {
		Level(GameDifficulty.Easy);
		var audio = AudioManager.Instance;
		var player = PlayerActor.Instance;
		player.InvulnerabilityTimer = 0f;
		player.Hit(1);
		Assert.Same(audio.LivesLeftClips[2], LastEffect);
		player.AddShieldCharge();
		Assert.Same(audio.ShieldPickupEffect, LastEffect);
		player.SpendShieldCharge();
		Assert.Same(audio.ShieldUseEffect, LastEffect);
		player.OnBulletPickup.Invoke();
		Assert.Same(audio.BulletPickupEffect, LastEffect);
	}
}
