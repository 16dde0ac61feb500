/*
 * Build sets up the outside-service bridges as children of the given game object, through
 * GameScenes.Child, and fills in their fields, lists and buttons. It first takes the MenuGameState
 * under that object so that menu buttons can be hooked up or parented onto its main menu canvas.
 * Achievement ids come from AchievementsBridge's constants when the settings list is empty.
 * Showable makes the hidden, tween-scaled buttons for the achievements and leaderboards screens.
 * Last, a bullet pickup prefab with a trigger collider is built and handed to the simulation
 * bridge.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bridges to outside services, as the first scene holds them under the Game object, with their
/// inspector data and the buttons that call them. The Ultimate Mobile settings asset lists the
/// game's achievements. There is no simulation file: the replay stays idle unless started.
/// </summary>
public static class Services {
	public static void Build(GameObject game) {
		// Passing true includes inactive children, so the menu is found even when its object is
		// inactive.
		var menu = game.GetComponentInChildren<MenuGameState>(true);
		GameScenes.Child<GooglePlayBridge>(game, "GooglePlay");

		var achievements = GameScenes.Fill(GameScenes.Child<AchievementsBridge>(game, "Achievements"));
		achievements.AchievementsButton = Showable(achievements.gameObject, "AchievementsButton", achievements.ShowAchievementsUI);
		var ids = UltimateMobileSettings.Instance.Achievements;
		// Only an empty list is filled, so entries already in the settings asset are kept and a
		// second Build adds no duplicates.
		if (ids.Count == 0)
			foreach (var field in typeof(AchievementsBridge).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.Name.StartsWith("Achievement")))
				ids.Add(new UM_Achievement { AndroidId = (string)field.GetValue(null) });

		var score = GameScenes.Child<LeaderboardScoreBridge>(game, "LeaderboardScore");
		score.LeaderboardID_Global = "ews.besttime";
		score.LeaderboardsButton = Showable(score.gameObject, "LeaderboardsButton", score.ShowLeaderboardsUI);

		// Per-difficulty lists: Hell gets the fourth entry.
		var boards = GameScenes.Child<LeaderboardsBridge>(game, "Leaderboards");
		boards.Leaderboard_ID_Difficulty.Add("4");
		boards.ScorePerLevelPassed.Add(1000f);
		boards.ScorePerSecondsInDeath.Add(-0.5f);
		boards.ScorePerShieldPickup.Add(80f);
		boards.ScorePerShieldUse.Add(20f);
		boards.ScorePerBulletPickup.Add(60f);
		boards.ScorePerCirclePassed.Add(40f);
		boards.ScorePerDeathTime.Add(-0.5f);
		// The menu's sign-in button opens the per-difficulty leaderboard screen.
		menu.LeaderboardSignInShowButton.onClick.AddListener(boards.ShowLeaderboardUI);

		GameScenes.Child<AnalyticsBridge>(game, "Analytics");
		GameScenes.Child<GoogleAnalyticsBridge>(game, "GoogleAnalytics");

		// The ad time is scaled like the levels (10 s here, 30 s in the game).
		var ads = GameScenes.Fill(GameScenes.Child<ChartBoostAdBridge>(game, "ChartBoost"));
		ads.AdTimeTotal = 20f;
		// At zero scale the return button shows nothing until something scales it up.
		ads.ReturnButton.transform.localScale = Vector3.zero;
		ads.ScaleTween = GameScenes.Tween<GoTweenSimpleScale>(ads.ReturnButton.gameObject);

		var purchase = GameScenes.Child<InAppPurchaseBridge>(game, "InAppPurchase");
		var removeAds = GameScenes.Child<Button>(purchase.gameObject, "RemoveAdsButton");
		removeAds.onClick.AddListener(purchase.PurchaseRemoveAds);
		// The bridge keeps this object, and Program clicks it through
		// InAppPurchaseBridge.Instance.RemoveAdsButton.
		purchase.RemoveAdsButton = removeAds.gameObject;

		var facebook = GameScenes.Child<FacebookBridge>(game, "Facebook");
		var twitter = GameScenes.Child<TwitterBridge>(game, "Twitter");
		// The name matters: Program finds these buttons with Button(menu.MainMenuCanvas,
		// "FacebookButton"), a transform.Find under the canvas.
		GameScenes.Wire(new GameObject("FacebookButton"), facebook.UtiltyShareFacebookMenu).transform.SetParent(menu.MainMenuCanvas.transform);
		GameScenes.Wire(new GameObject("TwitterButton"), twitter.UtiltyShareTwitterMenu).transform.SetParent(menu.MainMenuCanvas.transform);
		GameScenes.Child<PushNotificationBridge>(game, "Push");

		var internet = GameScenes.Fill(GameScenes.Child<CheckInternetConnection>(game, "Internet"));
		// The ToggleInternet component goes on the toggle's own object.
		GameScenes.Child<Toggle>(internet.gameObject, "SimulateNoInternet").gameObject.AddComponent<ToggleInternet>();

		var store = GameScenes.Child<BuyPageLinking>(game, "BuyPage");
		store.FixedStoreUrl = "http://store.example/eye";

		GameScenes.Child<AntiCheatBridge>(game, "AntiCheat");
		GameScenes.Child<GameplayProgressBridge>(game, "GameplayProgress");
		GameScenes.Child<GameplayTrackingBridge>(game, "GameplayTracking");

		var pickup = Engine.CreatePrefab("BulletPickup");
		// As a trigger, the collider reports overlaps without pushing anything.
		pickup.AddComponent<CircleCollider2D>().isTrigger = true;
		var remover = pickup.AddComponent<BulletRemovalPickup>();
		remover.TweenScale = GameScenes.Tween<GoTweenSimpleScale>(pickup);
		remover.PrefabEffectOnPickup = Engine.CreatePrefab("PickupEffect");
		// The simulation bridge gets the prefab that Engine.CreatePrefab made, not an instance in
		// the scene.
		GameScenes.Child<SimulationBridge>(game, "Simulation").BulletPickupPrefab = pickup;
	}

	// A menu button shown after sign-in: hidden at start, scaled in by Show.
	static ShowableElementButton Showable(GameObject parent, string name, UnityEngine.Events.UnityAction click) {
		var button = GameScenes.Child<ShowableElementButton>(parent, name);
		button.Button = button.gameObject.AddComponent<Button>();
		button.Button.onClick.AddListener(click);
		button.TweenScale = GameScenes.Tween<GoTweenSimpleScale>(button.gameObject);
		// The tween's target is zero scale, which fits a button that starts hidden.
		button.TweenScale.ScaleData.To = Vector3.zero;
		button.StartHidden = true;
		return button;
	}
}
