using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class AntiCheatTests : ServiceTest {
	[Fact]
	public void DetectorsAndAlteredPrefsMarkTheCheat() {
		Boot();
		Engine.Step();
		var antiCheat = AntiCheatBridge.Instance;
		Assert.False(antiCheat.DidCheat);
		InjectionDetector.SimulateDetection();
		Assert.True(ObscuredPrefs.GetBool("Cheated_Injection"));
		Assert.True(antiCheat.DidCheat);
		ObscuredPrefs.SetInt("LevelsPassedCountEasy0", 1);
		PlayerPrefs.SetString("LevelsPassedCountEasy0", "9");
		ObscuredPrefs.GetInt("LevelsPassedCountEasy0");
		Assert.True(ObscuredPrefs.GetBool("Cheated_ObscuredPrefs"));
		Logged(LogType.Error, "Cheated ObscuredPrefs");
	}

	[Fact]
	public void LevelIdsPlayedAreKeptAndSavedWithTheRun() {
		KeepPrefs();
		Boot();
		Menu();
		StartRun(GameDifficulty.Hell, 6, 7);
		PassLevel();
		Playing();
		Assert.Equal(new[] { 300, 301 }, AntiCheatBridge.Instance.LevelSettingIDS);
		// The death saves the run, then sends it back two levels; quitting on the death screen keeps the death's save.
		Die();
		Assert.Empty(AntiCheatBridge.Instance.LevelSettingIDS);
		Restart();
		Menu();
		Game.GetGameState<MenuGameState>().ContinueButton();
		Playing();
		Assert.Equal(new[] { 300, 301 }, AntiCheatBridge.Instance.LevelSettingIDS);
		Die();
		Playing();
		Assert.Equal(new[] { 300 }, AntiCheatBridge.Instance.LevelSettingIDS);
		// A replay from the death screen plays only the level died on; the next death pops what the list holds.
		PassLevel();
		Playing();
		Die();
		Game.GetGameState<PlayerDeadGameState>().Replay();
		Playing();
		Assert.Equal(new[] { 301 }, AntiCheatBridge.Instance.LevelSettingIDS);
		Die();
		Assert.Empty(AntiCheatBridge.Instance.LevelSettingIDS);
		Assert.False(AntiCheatBridge.Instance.DidCheat);
		// An Easy level in a Medium run: Medium starts with the Easy ids as played.
		StartRun(GameDifficulty.Medium, 0);
		Assert.Equal(Enumerable.Range(0, 8).Append(0), AntiCheatBridge.Instance.LevelSettingIDS);
		Assert.True(ObscuredPrefs.GetBool("Cheated_LevelIDs"));
	}

	[Fact]
	public void GameCompletionIsValidOnlyWithoutACheat() {
		Boot();
		Menu();
		var progress = GameplayProgressBridge.Instance;
		var completed = new List<bool>();
		progress.OnGameCompleted.AddListener(completed.Add);
		var end = Game.GetGameState<LevelEndGameState>();
		foreach (var difficulty in new[] { GameDifficulty.Easy, GameDifficulty.Medium, GameDifficulty.Hard }) {
			if (difficulty == GameDifficulty.Easy) Game.RandomLevelStart(difficulty);
			else end.PlayNextDifficulty((int)difficulty);
			Playing();
			PassLevel();
			Playing();
			PassLevel();
			Until(() => end.GameEndPanel.activeSelf, 30f);
		}
		Assert.Equal(new[] { true }, completed);
		Assert.True(progress.DidCompleteGame);
		Assert.True(progress.IsProgressValid);
		WallHackDetector.SimulateDetection();
		Assert.False(progress.IsProgressValid);
	}
}
