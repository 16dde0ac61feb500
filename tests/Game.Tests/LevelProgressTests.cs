/*
 * Checks LevelManager's level progress: passing a level lifts the maximum reached, a lower value
 * is refused, a reset brings it to 0, and enabling all levels sets it to the number of levels.
 */
using Xunit;

public class LevelProgressTests : GameTest {
	// A completed level raises the progress to its place in LevelDataList; progress only rises.
	[Fact]
	public void CompletedLevelsRaiseTheLevelProgress() {
		Level(GameDifficulty.Medium);
		Assert.Equal(0, LevelManager.GetMaximumLevelReached());
		int level = Game.GetCurrentLevelIndex();
		NextLevel();
		Assert.Equal(level + 1, LevelManager.GetMaximumLevelReached());

		// UpdateLevelPassed reports true when the value raises the maximum and false when it does
		// not.
		Assert.True(LevelManager.UpdateLevelPassed(6));
		Assert.False(LevelManager.UpdateLevelPassed(5));
		Assert.Equal(6, LevelManager.GetMaximumLevelReached());
		LevelManager.ResetLevelProgress();
		Assert.Equal(0, LevelManager.GetMaximumLevelReached());
		LevelManager.EnableAllLevels();
		Assert.Equal(GameScenes.Levels.Length, LevelManager.GetMaximumLevelReached());
	}
}
