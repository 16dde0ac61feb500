/*
 * Covers the remove-ads purchase: a failed purchase keeps the ads, the button and the internet
 * check, while an owned product hides the button, skips the death ad and leaves play running when
 * the connection drops.
 */
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests : ServiceTest {
	static void ClickRemoveAds() {
		Bridge<InAppPurchaseBridge>().RemoveAdsButton.GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void BillingAnswersUnpaidSoTheAdsStay() {
		Boot();
		Engine.Step();
		Assert.True(Bridge<InAppPurchaseBridge>().IsInitialized);
		Logged(LogType.Log, "Connected");
		ClickRemoveAds();
		Logged(LogType.Log, "Product RemoveAds purchase Failed");
		Assert.True(InAppPurchaseBridge.Instance.ShowAds);
		Assert.True(InAppPurchaseBridge.Instance.RemoveAdsButton.activeSelf);
		Assert.False(CheckInternetConnection.Instance.InternetCheckDisabled);
	}

	[Fact]
	public void OwnedRemoveAdsHidesTheButtonAndStopsTheAdsAndTheInternetCheck() {
		Boot();
		Menu();
		// Marks the product as owned before the button is pressed.
		UM_InAppPurchaseManager.StandInMarkOwned("RemoveAds");
		ClickRemoveAds();
		Assert.False(InAppPurchaseBridge.Instance.ShowAds);
		Assert.False(InAppPurchaseBridge.Instance.RemoveAdsButton.activeSelf);

		var ads = Bridge<ChartBoostAdBridge>();
		// Filling the ad timer makes an ad due at the next death, were ads still shown.
		ads.AdTimeCurrent = ads.AdTimeTotal;
		StartRun(GameDifficulty.Easy);
		Die();
		// No ad: the fallback returns the player 3 s after the death screen's wait.
		Engine.Run(5.9f);
		Assert.False(Game.IsInReturning);
		Engine.Run(0.2f);
		Assert.True(Game.IsInReturning);
		Assert.Null(Chartboost.StandInShown);
		Playing();
		// With ads removed, losing the connection neither pauses play nor shows the overlay.
		Engine.SetInternetReachability(NetworkReachability.NotReachable);
		Engine.Run(1f);
		Assert.Equal(Game.GetGameState<PlayingGameState>(), Game.CurrentState);
		Assert.False(CheckInternetConnection.Instance.UIInternetConnection.activeSelf);
	}
}
