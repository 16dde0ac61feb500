/*
 * Plays whole runs and checks what reaches the leaderboards. A run's total time goes to the Google
 * Play board only when it beats the board's value. The per-difficulty score reaches Social after
 * the leaderboard sign-in. An interrupted run keeps its per-level scores, and a report made
 * without sign-in fails. BoardScore reads the current player's all-time global score on the one
 * board these cases use.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTests : ServiceTest {
	const string Board = "ews.besttime";

	static long BoardScore() {
		return GooglePlayManager.instance.GetLeaderBoard(Board).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score;
	}

	[Fact]
	public void TheBestRunTimeIsSubmittedOnlyWhenItBeatsTheBoard() {
		Boot();
		SignIn();
		StartRun(GameDifficulty.Easy);
		PassLevel();
		// The first passed level makes a total of 10000, and that total reaches the board.
		Assert.Equal(10000, BoardScore());
		// Another device holds a better time.
		GooglePlayManager.instance.SubmitScoreById(Board, 50000);
		Playing();
		PassLevel();
		// Two Easy levels make 20000, kept both in the bridge and in obscured prefs keyed by the
		// user.
		Assert.Equal(20000, Bridge<LeaderboardScoreBridge>().BestTotalTime);
		Assert.Equal(20000, ObscuredPrefs.GetInt("Lead_BestTotalTime_" + User));
		Assert.Equal(50000, BoardScore());
		// The board already holds 50000, so 20000 is not submitted and no submission log line
		// appears.
		Assert.Equal(0, Count("GooglePlay: score 20000 submitted to " + Board + ", best 50000"));
		// A fresh Normal run starts after Easy's two levels.
		StartRun(GameDifficulty.Medium);
		Assert.Equal(20000, (int)Bridge<LeaderboardScoreBridge>().CurrentDifficultyGameplayTime);
	}

	[Fact]
	public void TheHellScoreIsReportedAfterTheLeaderboardSignIn() {
		Boot();
		Menu();
		var menu = Game.GetGameState<MenuGameState>();
		menu.LeaderboardSignInShowButton.onClick.Invoke();
		Assert.Equal("Leaderboards", menu.LeaderboardSignInShowButton.GetComponentInChildren<Text>().text);
		// The click relabels the button and records a design event with no value.
		Assert.Contains(("social:show_leaderboards", (float?)null), GameAnalyticsSDK.GA_Design.Events);

		// Easy's level scores do not count in the next difficulty's total.
		StartRun(GameDifficulty.Easy);
		PassLevel();
		Playing();
		PassLevel();
		Until(() => Game.GetGameState<LevelEndGameState>().GameEndPanel.activeSelf, 30f);
		StartRun(GameDifficulty.Hell);
		// A full turn earns the circle score: the full 1000 for the first start + 40.
		Steer(1f, 4f);
		PassLevel();
		Playing();
		PassLevel();
		Engine.Step();
		// Board "4" holds 2040, so the Easy levels passed earlier add nothing to it.
		Assert.Equal(2040, Social.BestScores["4"]);
	}

	[Fact]
	public void TheScoreIsSavedWithTheInterruptedRunAndDroppedWhenNotSignedIn() {
		KeepPrefs();
		Boot();
		Menu();
		StartRun(GameDifficulty.Easy);
		PassLevel();
		Playing();
		Engine.Run(2f);
		Die();
		Playing();
		Restart();
		Menu();
		Game.GetGameState<MenuGameState>().ContinueButton();
		Playing();
		var board = Bridge<LeaderboardsBridge>();
		// After the restart and Continue, the bridge still has the 100 from the level passed
		// before the death, and the death is worth about -16.
		Assert.Equal(new List<int> { 100 }, board.ScoresPerLevelsPassed);
		Assert.Equal(-16f, board.ScorePerDeath, 0.1f);
		PassLevel();
		Engine.Step();
		// The third start of the level earns 0.6 x 100.
		Assert.Equal(new List<int> { 100, 60 }, board.ScoresPerLevelsPassed);
		Logged(LogType.Log, "social:report_score failed.");
		// Without a sign-in the report returns false and nothing is stored in Social.BestScores.
		Assert.False(board.ReportScore(160, "1"));
		Assert.Empty(Social.BestScores);
	}
}
