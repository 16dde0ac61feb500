/*
 * Drives whole runs through the ServiceTest helpers and checks what GameplayProgressBridge keeps
 * per difficulty and level: pass counts, play time spent dying, the last pass time, clearing of
 * stored progress, and whether an interrupted run can be continued.
 */
using System;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ProgressTests : ServiceTest {
	[Fact]
	public void PassesPlayTimeAndCompletionTimesAreCountedPerLevel() {
		Boot();
		Menu();
		var progress = GameplayProgressBridge.Instance;
		StartRun(GameDifficulty.Medium, 3, 2);
		Engine.Run(2f);
		Die();
		Playing();
		PassLevel();
		var level = progress.GetGameplayDataForCurrentLevel();
		Assert.Equal(1, level.PassCount);
		Assert.Equal(2f, level.DeadPlaytime, 0.05f);
		// LastPassTime is stored as text in this day-month-year format and must lie within seconds
		// of now.
		var passed = DateTime.ParseExact(level.LastPassTime, "dd.MM.yyyy - H:mm:ss", CultureInfo.InvariantCulture);
		Assert.True((DateTime.Now - passed).TotalSeconds < 5);

		var all = progress.GetGameplayDataPerDifficulty();
		Assert.Equal(level, all[GameDifficulty.Medium][3]);
		// A level never passed reads as zero passes, zero time and "invalid time"; the table
		// covers four difficulties.
		Assert.Equal(new LevelGameplayData(0, 0f, "invalid time"), all[GameDifficulty.Medium][2]);
		Assert.Equal(new LevelGameplayData(0, 0f, "invalid time"), all[GameDifficulty.Hard][3]);
		Assert.Equal(4, all.Count);
	}

	[Fact]
	public void ClearProgressOnStartDeletesTheStoredProgress() {
		Boot();
		// Progress is written straight into ObscuredPrefs, so the next step has something to
		// clear.
		ObscuredPrefs.SetInt("LevelsPassedCountEasy1", 3);
		ObscuredPrefs.SetBool("GameCompleted", true);
		GameplayProgressBridge.Instance.ClearProgressOnStart = true;
		Engine.Step();
		Assert.False(GameplayProgressBridge.Instance.DidCompleteGame);
		Assert.Equal(0, GameplayProgressBridge.Instance.GetGameplayDataPerDifficulty()[GameDifficulty.Easy][1].PassCount);
	}

	[Fact]
	public void ARunLeftBetweenTwoLevelsGoesOnWithTheNextLevelAndAFinishedOneIsNotKept() {
		KeepPrefs();
		Boot();
		Menu();
		StartRun(GameDifficulty.Easy, 0, 1);
		PassLevel();
		Restart();
		Menu();
		Game.GetGameState<MenuGameState>().ContinueButton();
		Playing();
		// Continue resumes with the level after the one passed; passing that one too leaves
		// nothing to continue.
		Assert.Equal("Easy_2_Ring", Application.loadedLevelName);
		PassLevel();
		Restart();
		Menu();
		Assert.False(Game.HasInterruptedState());
	}
}
