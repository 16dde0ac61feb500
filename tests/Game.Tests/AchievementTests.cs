/*
 * Checks achievement unlocking against game events: a scripted session of button presses,
 * steering, deaths and passed levels must unlock a fixed set of twelve ids, each once. Completed
 * achievements are sent again on each later sign-in until a reset, and nothing accrues before
 * sign-in or during the tutorial.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class AchievementTests : ServiceTest {
	[Fact]
	public void GameEventsUnlockEachAchievementOncePerUser() {
		Boot();
		// Progress of this user from earlier starts.
		ObscuredPrefs.SetInt("ews.myprecious_" + User, 99);
		ObscuredPrefs.SetFloat("ews.startingout_" + User, 299.5f);
		SignIn();
		var achievements = Bridge<AchievementsBridge>();
		Assert.True(achievements.AchievementsButton.GetComponent<UnityEngine.UI.Button>().interactable);
		// The eye button is pressed here and again after the run; the single unlock log line
		// asserted below shows the repeat press unlocks nothing twice.
		achievements.EyeButton.onClick.Invoke();
		Game.GetGameState<SettingsGameState>().MusicVolumeButton.OnValueChanged.Invoke(0f);

		StartRun(GameDifficulty.Easy, 0, 1, 0, 1, 0);
		Die();
		Playing();
		Steer(1f, 1f);
		PassLevel();
		Playing();
		PlayerActor.Instance.AddShieldCharge();
		// Four more levels pass, with play awaited between them but not after the last pass.
		for (int i = 0; i < 4; i++) {
			PassLevel();
			if (i < 3) Playing();
		}
		achievements.EyeButton.onClick.Invoke();

		string[] expected = { "touchtheye", "firstblood", "premature", "startingout", "righthanded", "butterfingers", "holeinone", "myprecious",
			"threetimesthecharm", "150seconds", "silenceisgolden", "easyrider" };
		// Both sides are sorted, so the order of unlocking does not matter, while a duplicate
		// unlock would still fail the comparison.
		Assert.Equal(expected.Select(a => "ews." + a).OrderBy(a => a), UM_GameServiceManager.Unlocked.OrderBy(a => a));
		Assert.Equal(1, Count("GameService: achievement unlocked ews.touchtheye"));
		Assert.True(ObscuredPrefs.GetBool("ews.firstblood_completed_" + User));
		Assert.Equal(1, ObscuredPrefs.GetInt("ews.deathtoll_" + User));
		Assert.Equal(100, ObscuredPrefs.GetInt("ews.myprecious_" + User));
		Assert.Equal(1, ObscuredPrefs.GetInt("ews.shieldsup_" + User));
	}

	[Fact]
	public void CompletedAchievementsAreSentAgainOnTheNextSignInUntilAReset() {
		// Prefs survive Restart here, so the completion stored in the first session is still there
		// at the second sign-in.
		KeepPrefs();
		Boot();
		SignIn();
		Bridge<AchievementsBridge>().EyeButton.onClick.Invoke();
		Restart();
		// Restart empties the sent list, so what follows comes only from the second sign-in.
		Assert.Empty(UM_GameServiceManager.Unlocked);
		SignIn();
		Assert.Equal(new[] { "ews.touchtheye" }, UM_GameServiceManager.Unlocked);
		// After a reset the achievement is unlocked anew.
		Bridge<AchievementsBridge>().ResetAchievements();
		// The reset clears the sent list too, so the next press unlocks the achievement anew.
		Assert.Empty(UM_GameServiceManager.Unlocked);
		Bridge<AchievementsBridge>().EyeButton.onClick.Invoke();
		Assert.Equal(new[] { "ews.touchtheye" }, UM_GameServiceManager.Unlocked);
	}

	[Fact]
	public void NothingCountsBeforeSignInOrInTheTutorial() {
		Boot();
		Menu();
		StartRun(GameDifficulty.Easy);
		Die();
		// This first run dies before any sign-in, so its death must not count once the user signs
		// in.
		Assert.False(GooglePlayBridge.Instance.IsConnected);
		SignIn();
		Game.GetGameState<PlayerDeadGameState>().BackToMainMenu();
		Menu();
		Game.GetGameState<MenuGameState>().PlayTutorial();
		Playing();
		Steer(-1f, 2f);
		var achievements = Bridge<AchievementsBridge>();
		Assert.Equal(0, achievements.DeathToll_DieCountCurrent);
		Assert.Equal(0f, achievements.StartingOut_GameplayTimeCurrent);
		Assert.Empty(UM_GameServiceManager.Unlocked);
	}
}
