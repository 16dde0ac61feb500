using ChartboostSDK;
using UnityEngine;
using Xunit;

public class AdTests : ServiceTest {
	const string Cached = "Chartboost: interstitial cached at Game Over";

	[Fact]
	public void AnInterstitialShowsOnTheDeathScreenOnceTheAdTimeIsReached() {
		Boot();
		Menu();
		Assert.Equal(1, Count(Cached));
		var ads = Bridge<ChartBoostAdBridge>();
		StartRun(GameDifficulty.Easy, 0, 1, 0);
		Engine.Run(1f);
		Die();
		// Below the ad time the player returns without an ad.
		Engine.Run(3.1f);
		Assert.True(Game.IsInReturning);
		Assert.Equal(1f, ads.AdTimeCurrent, 0.05f);
		Playing();
		PassLevel();
		Playing();
		PassLevel();
		Playing();
		Die();
		Engine.Run(3.1f);
		Assert.Equal(Game.GetGameState<PlayerDeadGameState>(), Game.CurrentState);
		Assert.Equal(CBLocation.GameOver, Chartboost.StandInShown);
		Assert.Equal(0f, ads.AdTimeCurrent);
		// The return waits for the return button, scaled in over the death screen.
		Engine.Run(4f);
		Assert.Equal(Game.GetGameState<PlayerDeadGameState>(), Game.CurrentState);
		Assert.Equal(Vector3.one, ads.ReturnButton.transform.localScale);
		Chartboost.StandInCloseInterstitial();
		ads.ReturnButton.onClick.Invoke();
		Playing();
		Assert.Equal(2, Count(Cached));

		// An ad that appears during play freezes it until it closes.
		Chartboost.StandInDisplayInterstitial(CBLocation.GameOver);
		Assert.Equal(0f, Time.timeScale);
		Chartboost.StandInCloseInterstitial();
		Assert.Equal(1f, Time.timeScale);
	}
}
